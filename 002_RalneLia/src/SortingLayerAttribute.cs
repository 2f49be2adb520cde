using UnityEngine;

/// <summary>
/// Empty marker attribute: it carries no data and changes nothing by itself.
/// </summary>
public class SortingLayerAttribute : PropertyAttribute
{
}
