/*
 * Checks a submitted Bilkajagten code against the code listed for the current week, with a weekly
 * limit of tries from game settings. The submitted parts are joined, then the week number and
 * week-year are computed and the child's attempts for that week are read. Each counted try
 * dispatches an attempt event, and the result opens a reward, wrong-answer or no-more-tries popup.
 * Codes come from a text asset whose lines hold a week, a year and a code, separated by commas.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using MidaVel.PopupMediator;
using RalneLia.ChildEvents;
using MidaVel;
using MidaVel.Plugin.Backend;

public class BilkajagtenCodeController : MonoBehaviour
{
    [SerializeField] TextAsset codeFile;
    
    private void OnEnable()
    {
        Notifications.Instance.Register("Submitted bilkajagten code", ValidateCode);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("Submitted bilkajagten code", ValidateCode);
    }

    public void ValidateCode(object payload)
    {
        string code = string.Empty;
        // The code arrives as parts; for example {"4","7","1"} joins to "471".
        if(payload is string[])
        {
            var array = (payload as string[]);
            for (int i = 0; i < array.Length; i++)
            {
                code += array[i];
            }
        }
        else
        {
            Debug.LogError(string.Format("Cannot validate a code of type {0}. It has to be a string array!", payload.GetType()));
            return;
        }

        int tries = BackendAdapter.Instance.GetGameSettings().bilkajagtenTries;
        int week = GetWeekFromDate(System.DateTime.UtcNow);
        var attempts = AccountService.Child.bilkajagtenAttempts;

        // With no entry for this week, a reset event is dispatched and the local dictionary is
        // cleared, so tryCount starts at 0.
        if(!attempts.ContainsKey(week.ToString()))
        {
            Notifications.Instance.DispatchGameEvent(new BilkajagtenResetAttemptsEvent { childId = AccountService.Child.guid});
            attempts.Clear();
        }

        int tryCount = 0;
        if(attempts.ContainsKey(week.ToString()))
        {
            tryCount = attempts[week.ToString()];
        }

        if(tryCount < tries)
        {
            var now = DateTime.UtcNow;
            // Moves now to the Thursday of its Monday-based week. Sunday gives (0+6)%7 = 6, so 3-6
            // = -3 days; Monday gives 0, so +3 days. That Thursday's year is the year the week
            // number belongs to, so a Monday late in December whose Thursday falls in January
            // looks up the next year.
            int weekYear = now.AddDays(3 - ((int)now.DayOfWeek + 6) % 7).Year;
            var correctCode = GetCurrentCode(weekYear, week);
            // The dictionary is not written here. The attempt event is dispatched before the
            // comparison, so a correct guess also counts as a try.
            tryCount++;

            Notifications.Instance.DispatchGameEvent(new BilkajagtenAttemptUsedEvent { childId = AccountService.Child.guid });
            
            if(code == correctCode)
            {
                var reward = BackendAdapter.Instance.GetGameSettings().bilkajagtenBunreward;

                PopupMediator.OpenPopup("BunRewardPopup", new BunRewardVO { Buns = reward,
                    CloseCallback = () =>
                    {
                        Notifications.Instance.Dispatch("Bilkajagten code guessed!", null);
                    },
                    CustomHighscore = "TILLYKKE",
                    CustomMessage = "DU VANDT!",
                    rewardLocationName = "Bilkajagten"
                });
                
                Notifications.Instance.DispatchGameEvent(new BilkajagtenGuessedEvent { childId = AccountService.Child.guid, week = week});
            }
            else if(tryCount < tries)
            {
                // With 3 tries and this the first, tryCount is 1 and the popup shows 2 left.
                PopupMediator.OpenPopup("BilkajagtenWrongAnswerPopup", new BilkajagtenWrongAnswerVO { triesLeft = tries - tryCount});
            }
            else
            {
                // That was the last try; closing this popup also closes BilkajagtenPopup.
                PopupMediator.OpenPopup("BilkajagtenNoMoreTriesPopup", new BilkajagtenNoMoreTriesVO { onCloseCallback = () =>
                 {
                    PopupMediator.ClosePopup("BilkajagtenPopup");
                 }});
            }
        }
        else
        {
            // The tries were already used up before this submission, so nothing is counted and the
            // popup gets no data.
            PopupMediator.OpenPopup("BilkajagtenNoMoreTriesPopup", null);
        }
    }

    private int GetWeekFromDate(DateTime date)
    {
        DateTime dateTime = date;
        DayOfWeek dateDay = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(dateTime);

        //Add missing three days, if it is a new week and new year
        if (dateDay >= DayOfWeek.Monday && dateDay <= DayOfWeek.Wednesday)
            dateTime = dateTime.AddDays(3);

        // After the shift the day falls between Thursday and Sunday. There, FirstFourDayWeek with
        // a Monday start agrees with ISO 8601 week numbers, including at a year boundary.
        int weekNum = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

        return weekNum;
    }

    private string GetCurrentCode(int year, int week)
    {
        var stringArray = codeFile.text.Split('\n');

        for (int i = 0; i < stringArray.Length; i++)
        {
            string[] s = stringArray[i].Split(',');

            // Each line is read as week,year,code; the first line matching both numbers returns
            // its third field.
            if(int.Parse(s[0]) == week && int.Parse(s[1]) == year)
            {
                return s[2];
            }
        }

        Debug.LogError(string.Format("Could not find a code for year {0}, week {1}", year, week));
        return string.Empty;
    }
}
