/*
 * An empty PropertyAttribute that serves only as a marker on fields.
 */
using UnityEngine;

public class DrawSortingLayerAttribute : PropertyAttribute
{
}
