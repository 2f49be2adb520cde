using System;

/// <summary>
/// A range of floats, both ends included.
/// </summary>
[Serializable]
public class MinMaxFloat
{
    public float MinValue;
    public float MaxValue;

    public MinMaxFloat(float min, float max)
    {
        MinValue = min;
        MaxValue = max;
    }

    public float GetRandomValue()
    {
        return UnityEngine.Random.Range(MinValue, MaxValue);
    }
}
