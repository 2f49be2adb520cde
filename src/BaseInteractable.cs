/*
 * Empty component base shared by Clickable, Draggable and Holdable; it adds no behaviour.
 */
using UnityEngine;

public class BaseInteractable : MonoBehaviour
{
}
