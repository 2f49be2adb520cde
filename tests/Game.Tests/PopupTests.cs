/*
 * Checks how popups stack and the path from settings to the parent area, on a game booted to the
 * world map as a returning player. The constructor does that boot before each test. Open lists
 * active popup names in the order ActivePopups keeps them. In finds a named child under the most
 * recent popup of that name. Tap taps and then lets 1.5 s run.
 */
using System.Linq;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PopupTests : GameTest
    {
        public PopupTests()
        {
            SaveReturningPlayer();
            BootToWorldMap();
        }

        static string[] Open => PopupMediator.Instance.ActivePopups.Select(p => p.name).ToArray();

        /// <summary>
        /// Last picks the newest popup of that name when several are open; a missing child path
        /// makes transform.Find return null and the gameObject access throw.
        /// </summary>
        static GameObject In(string popup, string child) => PopupMediator.Instance.ActivePopups.Last(p => p.name == popup).transform.Find(child).gameObject;

        static void Tap(GameObject target)
        {
            EngineInput.Tap(target);
            EngineLoop.RunSeconds(1.5f);
        }

        [Fact]
        public void A_popup_opened_over_another_covers_it_until_its_CLOSE_POPUP_button_closes_it()
        {
            PopupMediator.OpenPopup("ComicNoInternetPopup");
            EngineLoop.RunSeconds(1.5f);
            var closed = false;
            DradetoMessagePopup.ShowMessagePopup("Forbindelse til internettet mislykkedes", null, () => closed = true);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new[] { "ComicNoInternetPopup", "DradetoMessagePopup" }, Open);
            Assert.Equal("Forbindelse til internettet mislykkedes", In("DradetoMessagePopup", "message").GetComponent<TMP_Text>().text);

            // Tapping the covered popup's close button has no effect while another popup lies over
            // it, so both stay open.
            Tap(In("ComicNoInternetPopup", "closeButton"));
            Assert.Equal(2, Open.Length);

            Tap(In("DradetoMessagePopup", "closeButton"));
            // The third argument of ShowMessagePopup runs when the message closes, which sets
            // closed.
            Assert.True(closed);
            Assert.Equal(new[] { "ComicNoInternetPopup" }, Open);

            Tap(In("ComicNoInternetPopup", "closeButton"));
            Assert.Empty(Open);
        }

        [Fact]
        public void Settings_open_the_parent_area_only_behind_the_right_sum_and_closing_returns_to_the_map()
        {
            Tap(Find<Button>("settingsButton").gameObject);
            Assert.Equal(new[] { "SettingsPopup" }, Open);
            Tap(In("SettingsPopup", "parentAreaButton"));
            Assert.Equal(new[] { "ParentCaptchaPopup" }, Open);

            // The captcha label holds numbers joined by '+', e.g. "3+4" gives 7; the first answer
            // typed is one more than the sum, 8.
            int Sum() => In("ParentCaptchaPopup", "captchaLabel").GetComponent<TMP_Text>().text.Split('+').Sum(int.Parse);
            EngineInput.Type(In("ParentCaptchaPopup", "inputField"), (Sum() + 1).ToString());
            Tap(In("ParentCaptchaPopup", "accessButton"));
            // A wrong sum keeps the captcha popup open and does not advance.
            Assert.Equal(new[] { "ParentCaptchaPopup" }, Open);

            EngineInput.Type(In("ParentCaptchaPopup", "inputField"), Sum().ToString());
            Tap(In("ParentCaptchaPopup", "accessButton"));
            Assert.Equal(new[] { "ParentAreaPopup" }, Open);

            Tap(In("ParentAreaPopup", "closeButton"));
            Assert.Empty(Open);
            Assert.Equal("WorldMap", ActiveScene);
        }
    }
}
