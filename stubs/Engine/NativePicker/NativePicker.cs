// Stand-in for the native date and option picker plug-in (NativePicker), a device service that is not rebuilt: a picker
// that is shown waits until the host or a test chooses an answer (NativePicker.StandIn.Choose), then answers as the
// plug-in does, a date as Unix milliseconds and an option as its index.
using System;
using UnityEngine;

public class NativePicker
{
    static NativePicker s_Instance;
    public static NativePicker Instance => s_Instance ?? (s_Instance = new NativePicker());

    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    Action<long> m_OnSelected;
    string[] m_Items;

    public void ShowDatePicker(Rect screenRect, DateTime date, Action<long> onSelected)
    {
        m_Items = null;
        m_OnSelected = onSelected;
    }

    public void ShowCustomPicker(Rect screenRect, string[] items, Action<long> onSelected)
    {
        m_Items = items;
        m_OnSelected = onSelected;
    }

    public static Rect GetScreenRect(GameObject gameObject)
    {
        var corners = new Vector3[4];
        ((RectTransform)gameObject.transform).GetWorldCorners(corners);
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
    }

    public static DateTime ConvertToDateTime(long value) => Epoch.AddMilliseconds(value);

    /// <summary>The player's side of the picker (not the plug-in's API).</summary>
    public static class StandIn
    {
        /// <summary>Answers the open picker: a date picker with a date (yyyy-MM-dd), an option picker with an option's
        /// text or index. False when no picker is open or the answer is not one it offers.</summary>
        public static bool Choose(string answer)
        {
            var picker = Instance;
            if (picker.m_OnSelected == null) return false;
            long value;
            if (picker.m_Items == null)
            {
                if (!DateTime.TryParseExact(answer, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var date)) return false;
                value = (long)(date - Epoch).TotalMilliseconds;
            }
            else
            {
                value = Array.IndexOf(picker.m_Items, answer);
                if (value < 0 && !(long.TryParse(answer, out value) && value >= 0 && value < picker.m_Items.Length)) return false;
            }
            var onSelected = picker.m_OnSelected;
            picker.m_OnSelected = null;
            onSelected(value);
            return true;
        }
    }
}
