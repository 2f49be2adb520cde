/*
 * Applies the chosen UISortingLayer to this object whenever it is enabled.
 */
using UnityEngine;

public class CanvasSortingLayer : MonoBehaviour
{
    public UISortingLayer SortingLayer;

    void OnEnable()
    {
        SortingLayer.Set(gameObject);
    }
}
