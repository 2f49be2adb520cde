/*
 * Counts a used attempt for the current UTC week and keeps only that week's count, then emits the
 * children array under "childs".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.ChildEvents
{
    public class BilkajagtenAttemptUsedEvent : ChildGameEvent
    {
        public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
        {
            var today = DateTime.UtcNow;
            var year = today.Year;
            var week = GetWeekFromDate(today);
            // The key is the bare week number; a new week clears older keys before storing 1, so a
            // second attempt in the same week makes it 2.
            if (child.bilkajagtenAttempts.ContainsKey(week.ToString()))
                child.bilkajagtenAttempts[week.ToString()]++;
            else
            {
                child.bilkajagtenAttempts.Clear();
                child.bilkajagtenAttempts.Add(week.ToString(), 1);
            }

            yield return new SetGenericPlayerDataEvent("childs", children);
        }

        private int GetWeekFromDate(DateTime date)
        {
            var dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            // Moving Monday to Wednesday onto that week's Thursday makes GetWeekOfYear with
            // FirstFourDayWeek give the ISO 8601 week number.
            if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday) date = date.AddDays(3);
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
    }
}
