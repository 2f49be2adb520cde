// Stand-in for the NativePicker plug-in (the device's date picker, not rebuilt): a shown picker answers with the date that the host or a test picks (PickDate).
using System;
using UnityEngine;

public class NativePicker
{
    static NativePicker s_Instance;
    Action<long> m_OnDate;

    public static NativePicker Instance => s_Instance ?? (s_Instance = new NativePicker());

    public void ShowDatePicker(Rect screenRect, DateTime date, Action<long> onSelected)
    {
        m_OnDate = onSelected;
    }

    /// <summary>Stand-in only: the user picks this date in the open picker.</summary>
    public void PickDate(DateTime date)
    {
        var onDate = m_OnDate;
        m_OnDate = null;
        onDate?.Invoke(new DateTimeOffset(DateTime.SpecifyKind(date, DateTimeKind.Utc)).ToUnixTimeSeconds());
    }

    public static Rect GetScreenRect(GameObject target)
    {
        var rect = target.transform as RectTransform;
        return rect != null ? rect.rect : new Rect();
    }

    public static DateTime ConvertToDateTime(long value) => DateTimeOffset.FromUnixTimeSeconds(value).UtcDateTime;
}
