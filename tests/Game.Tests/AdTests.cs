using System.Collections.Generic;
using GoogleMobileAds.Api;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AdTests : GameTest
    {
        readonly List<object> watched = new List<object>();

        /// <summary>A scene with a rewarded-video button, on a phone (the ad ids are the phone's); the ad has had time to load.</summary>
        void OpenAdButton(RuntimePlatform platform)
        {
            EngineSettings.Platform = platform;
            EngineSettings.Scenes["Ad"] = new List<string> { "EventSystem", "WatchAdButton" };
            Notifications.Instance.Register("Ad Watched", watched.Add);
            SceneManager.LoadScene("Ad");
            EngineLoop.RunSeconds(2f);
        }

        public override void Dispose()
        {
            base.Dispose();
            EngineSettings.Platform = RuntimePlatform.LinuxPlayer;
        }

        [Fact]
        public void An_ad_watched_to_its_end_dispatches_Ad_Watched_true()
        {
            OpenAdButton(RuntimePlatform.Android);

            EngineInput.Tap(Find<Button>("watchButton").gameObject);
            EngineLoop.RunSeconds(MobileAds.StandIn.AdLength + 1f);

            Assert.Equal(new object[] { true }, watched);
            Assert.True(Find<Transform>("adWatchedObject").gameObject.activeSelf);
            Assert.False(Find<Button>("watchButton").interactable);
        }

        [Fact]
        public void An_ad_closed_before_its_end_dispatches_Ad_Watched_false()
        {
            OpenAdButton(RuntimePlatform.IPhonePlayer);

            EngineInput.Tap(Find<Button>("watchButton").gameObject);
            MobileAds.StandIn.CloseEarly();
            EngineLoop.RunSeconds(1f);

            Assert.Equal(new object[] { false }, watched);
        }
    }
}
