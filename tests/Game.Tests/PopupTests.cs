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

        static GameObject In(string popup, string child) => PopupMediator.Instance.ActivePopups.Last(p => p.name == popup).transform.Find(child).gameObject;

        static void Tap(GameObject target)
        {
            EngineInput.Tap(target);
            EngineLoop.RunSeconds(1.5f);
        }

        [Fact]
        public void A_popup_opened_over_another_closes_alone_and_leaves_the_one_under_it_open()
        {
            PopupMediator.OpenPopup("ComicNoInternetPopup");
            EngineLoop.RunSeconds(1.5f);
            PopupMediator.OpenPopup("BilkajagtenAlreadyGuessedPopup");
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new[] { "ComicNoInternetPopup", "BilkajagtenAlreadyGuessedPopup" }, Open);

            Tap(In("BilkajagtenAlreadyGuessedPopup", "closeButton"));
            Assert.Equal(new[] { "ComicNoInternetPopup" }, Open);
            Tap(In("ComicNoInternetPopup", "closeButton"));
            Assert.Empty(Open);
        }

        [Fact]
        public void A_popup_asked_for_on_a_notification_opens_on_its_first_dispatch_only()
        {
            PopupUtility.OpenPopupOnNotification("Comic sheet failed", "ComicNoInternetPopup");
            EngineLoop.RunSeconds(1.5f);
            Assert.Empty(Open);

            MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Comic sheet failed");
            MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Comic sheet failed");
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new[] { "ComicNoInternetPopup" }, Open);
        }

        [Fact]
        public void A_queued_popup_opens_once_the_open_one_has_closed()
        {
            PopupMediator.OpenPopup("ComicNoInternetPopup");
            PopupUtility.QueuePopup("DradetoCreditsPopup");
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new[] { "ComicNoInternetPopup" }, Open);

            PopupUtility.ClosePopup("ComicNoInternetPopup");
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(new[] { "DradetoCreditsPopup" }, Open);
            Assert.IsType<CreditsPopup>(PopupMediator.Instance.ActivePopups[0]);
        }

        [Fact]
        public void Settings_open_the_parent_area_only_behind_the_right_sum_and_closing_returns_to_the_map()
        {
            Tap(Find<Button>("settingsButton").gameObject);
            Assert.Equal(new[] { "SettingsPopup" }, Open);
            Tap(In("SettingsPopup", "parentAreaButton"));
            Assert.Equal(new[] { "ParentCaptchaPopup" }, Open);

            int Sum() => In("ParentCaptchaPopup", "captchaLabel").GetComponent<TMP_Text>().text.Split('+').Sum(int.Parse);
            EngineInput.Type(In("ParentCaptchaPopup", "inputField"), (Sum() + 1).ToString());
            Tap(In("ParentCaptchaPopup", "accessButton"));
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
