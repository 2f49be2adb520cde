using UnityEngine;

public static class UISortingLayerExtensions
{
    /// <summary>
    /// Draws the object's canvas at this layer, in front of canvases on lower layers.
    /// </summary>
    public static void Set(this UISortingLayer layer, GameObject gameObject)
    {
        var canvas = gameObject.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = (int)layer;
    }
}
