// Stand-in for the NativePicker plug-in (the device's date and option pickers, not rebuilt): a shown picker answers with the date or the option that the host or a test picks (PickDate, PickOption).
using System;
using UnityEngine;

public class NativePicker
{
    static NativePicker s_Instance;
    Action<long> m_OnDate;
    Action<long> m_OnOption;
    string[] m_Options;

    public static NativePicker Instance => s_Instance ?? (s_Instance = new NativePicker());

    public void ShowDatePicker(Rect screenRect, DateTime date, Action<long> onSelected)
    {
        m_OnDate = onSelected;
    }

    public void ShowCustomPicker(Rect screenRect, string[] options, Action<long> onSelected)
    {
        m_Options = options;
        m_OnOption = onSelected;
    }

    /// <summary>Stand-in only: the user picks this date in the open date picker. False when none is open.</summary>
    public bool PickDate(DateTime date)
    {
        var onDate = m_OnDate;
        m_OnDate = null;
        onDate?.Invoke(new DateTimeOffset(DateTime.SpecifyKind(date, DateTimeKind.Utc)).ToUnixTimeSeconds());
        return onDate != null;
    }

    /// <summary>Stand-in only: the user picks this option in the open option picker. False when none is open or it
    /// does not offer that option.</summary>
    public bool PickOption(string option)
    {
        var onOption = m_OnOption;
        int index = m_Options == null ? -1 : Array.IndexOf(m_Options, option);
        if (onOption == null || index < 0) return false;
        m_OnOption = null;
        onOption(index);
        return true;
    }

    public static Rect GetScreenRect(GameObject target)
    {
        var rect = target.transform as RectTransform;
        return rect != null ? rect.rect : new Rect();
    }

    public static DateTime ConvertToDateTime(long value) => DateTimeOffset.FromUnixTimeSeconds(value).UtcDateTime;
}
