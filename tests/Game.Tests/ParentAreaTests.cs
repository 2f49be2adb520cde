using System.Linq;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The parent area's services, opened through PopupMediator from a booted world map.</summary>
    public class ParentAreaTests : GameTest
    {
        public ParentAreaTests()
        {
            SaveReturningPlayer();
            BootToWorldMap();
        }

        static T Open<T>(string name, object viewObject = null) where T : Popup
        {
            PopupMediator.OpenPopup(name, viewObject);
            EngineLoop.RunSeconds(1.1f);
            return (T)PopupMediator.Instance.ActivePopups.Last();
        }

        static GameObject Child(Component parent, string name)
            => parent.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

        static void Tap(Component parent, string child)
        {
            EngineInput.Tap(Child(parent, child));
            EngineLoop.RunSeconds(1.5f);
        }

        [Fact]
        public void My_account_and_the_voucher_shop_open_with_the_users_token_and_a_page_message_refreshes_the_points()
        {
            var vouchers = Open<VoucherPopup>("VoucherPopup", new VoucherPopupVO { Player = AccountService.Player });
            Tap(vouchers, "accountButton");
            var page = UniWebView.Live.Single();
            Assert.StartsWith("https://auth.reward-portal.example/login/", page.Url);
            Assert.Contains("token=" + IdentityBackend.Instance.UserToken, page.Url);
            Assert.Contains("for user", page.PageText);

            PopupMediator.ClosePopup("WebViewPopup");
            EngineLoop.RunSeconds(1.1f);
            Tap(vouchers, "vouchersButton");
            page = UniWebView.Live.Single();
            Assert.Contains("/voucher-shop/", page.Url);
            Assert.Contains("token=" + IdentityBackend.Instance.UserToken, page.Url);

            AccountService.Player.vp = 250;
            UniWebView.ReceiveMessage("uniwebview://vouchers-updated");
            EngineLoop.RunSeconds(4.5f);
            Assert.Equal("250", PopupMediator.Instance.ActivePopups.Last().GetComponentsInChildren<TextMeshProUGUI>(true).First(t => t.name == "VPLabel").text);
        }
    

        [Fact]
        public void A_support_ticket_reaches_the_server_and_an_invalid_email_is_refused()
        {
            var area = Open<ParentAreaPopup>("ParentAreaPopup").GetComponent<SupportArea>();
            var send = Child(area, "sendButton");
            EngineInput.Type(Child(area, "nameInput"), "Mor");
            EngineInput.Type(Child(area, "messageInput"), "Spillet hænger");
            EngineInput.Type(Child(area, "emailInput"), "mor@example");
            Assert.False(send.activeSelf);

            EngineInput.Type(Child(area, "emailInput"), "mor@example.com");
            Assert.True(send.activeSelf);
            Tap(area, "sendButton");
            EngineLoop.RunUntil(() => Server.Tickets.Any(t => t.Email == "mor@example.com"), 5f);
            var ticket = Server.Tickets.Last();
            Assert.Equal("Mor", ticket.Name);
            Assert.StartsWith("Spillet hænger", ticket.Body);
            Assert.Equal("Tak! Din besked er blevet sendt.", Child(area, "messageInput").GetComponent<TMP_InputField>().text);
        }
    }
}
