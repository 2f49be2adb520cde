/// <summary>
/// Formats durations for display.
/// </summary>
public static class TimeConverter
{
    /// <summary>
    /// 75 gives "01:15"; minutes go past 59 rather than into hours.
    /// </summary>
    public static string ConvertSecondsToMMSS(int seconds)
    {
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }
}
