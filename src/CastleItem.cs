/*
 * Shows the onSelectedObjects and hides the onDeselectedObjects when selected, and does the
 * reverse when not; each call sets both groups.
 */
using UnityEngine;

public class CastleItem : MonoBehaviour
{
    [SerializeField] private GameObject[] onSelectedObjects;
    [SerializeField] private GameObject[] onDeselectedObjects;


    public void SetSelected(bool isSelected)
    {
        foreach (var item in onSelectedObjects)
        {
            item.SetActive(isSelected);
        }
        foreach (var item in onDeselectedObjects)
        {
            item.SetActive(!isSelected);
        }
    }
}
