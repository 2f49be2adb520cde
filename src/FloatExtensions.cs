public static class FloatExtensions
{
    /// <summary>
    /// Maps the value from one range onto another, unclamped; e.g. 5 from 0..10 onto 0..1 gives
    /// 0.5.
    /// </summary>
    public static float Map(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }
}
