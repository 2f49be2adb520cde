/*
 * Opens one of three popups from a button: one when this week's guess is already made, an intro
 * popup while weekly attempts remain, or a popup saying no tries are left. Attempts are kept in
 * the child's account data, keyed by week number as a string, and capped by a backend game
 * setting.
 */
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class BilkajagtenWidget : MonoBehaviour
{
    [SerializeField]
    private Button bilkajagtenButton;

    private void OnEnable()
    {
        bilkajagtenButton.onClick.AddListener(OpenBilkajagtenIntro);
    }

    private void OnDisable()
    {
        bilkajagtenButton.onClick.RemoveListener(OpenBilkajagtenIntro);
    }

    void OpenBilkajagtenIntro()
    {
        Dictionary<string, int> attemptDictionary = AccountService.Child.bilkajagtenAttempts;
        // The week comes from UTC time, and the number carries no year, so the same key comes back
        // each year.
        int week = GetWeekFromDate(System.DateTime.UtcNow);
        int maxAttempts = BackendAdapter.Instance.GetGameSettings().bilkajagtenTries;
        bool guessedForWeek = AccountService.Child.guessedBilkajagtenForWeek == week;

        if(guessedForWeek)
        {
            PopupMediator.OpenPopup("BilkajagtenAlreadyGuessedPopup");
            return;
        }
        // A week missing from the dictionary counts as zero attempts, so the intro opens.
        if (!attemptDictionary.ContainsKey(week.ToString()) || attemptDictionary[(week.ToString())] < maxAttempts)
        {
            PopupMediator.OpenPopup("BilkajagtenIntroPopup");
        }
        else
        {
            PopupMediator.OpenPopup("BilkajagtenNoMoreTriesPopup");
        }
    }

    int GetWeekFromDate(System.DateTime date)
    {
        System.DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
        // Monday to Wednesday move forward three days to Thursday to Saturday of the same week. A
        // Monday-started week then gets the number of its Thursday, as ISO 8601 weeks do, even
        // when the week spans a year end.
        if (day >= System.DayOfWeek.Monday && day <= System.DayOfWeek.Wednesday)
        {
            date = date.AddDays(3);
        }

        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
    }
}
