using UnityEngine;

/// <summary>
/// The limits the inspector allows for the ends of a MinMaxFloat field.
/// </summary>
public class MinMaxAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public MinMaxAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
