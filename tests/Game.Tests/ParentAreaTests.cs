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
    

        /// <summary>Opened, or asked for by a prefab name that no popup class carries yet.</summary>
        static bool Asked(string popup) => PopupMediator.Instance.ActivePopups.Any(p => p.name == popup)
            || Debug.Messages.Any(m => m.Value == "There is no popup called " + popup);

        static BilkajagtenPopup CodeBoard()
        {
            var board = Open<BilkajagtenPopup>("BilkajagtenPopup");
            // The prefab's code file.
            typeof(BilkajagtenCodeController).GetField("codeFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(board.GetComponent<BilkajagtenCodeController>(), Resources.Load<TextAsset>("BilkajagtenCodes"));
            return board;
        }

        static void Guess(BilkajagtenPopup board, string code)
        {
            var character = Object.Instantiate(Resources.Load<BilkajagtenCharacter>("BilkajagtenCharacter"));
            for (int i = 0; i < code.Length; i++) board.SetCharacter(i, code[i].ToString(), null, character);
            Tap(board, "submitButton");
        }

        static int Week => System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
            System.DateTime.UtcNow.AddDays(System.DateTime.UtcNow.DayOfWeek >= System.DayOfWeek.Monday && System.DateTime.UtcNow.DayOfWeek <= System.DayOfWeek.Wednesday ? 3 : 0),
            System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);

        static string ThisWeeksCode => Resources.Load<TextAsset>("BilkajagtenCodes").text.Split('\n')
            .Select(l => l.Split(',')).First(l => l[0] == Week.ToString() && l[1] == System.DateTime.UtcNow.Year.ToString())[2];

        [Fact]
        public void The_right_weekly_code_gives_the_bun_reward_and_records_the_guess()
        {
            Guess(CodeBoard(), ThisWeeksCode);

            var reward = PopupMediator.Instance.ActivePopups.OfType<BunRewardPopup>().Single();
            Assert.Equal(Week, AccountService.Child.guessedBilkajagtenForWeek);
            Assert.Equal(1, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
        }

        [Fact]
        public void A_wrong_weekly_code_uses_an_attempt_until_none_are_left()
        {
            var board = CodeBoard();
            var wrong = ThisWeeksCode == "111" ? "222" : "111";
            Guess(board, wrong);
            Assert.Equal(1, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
            Assert.True(Asked("BilkajagtenWrongAnswerPopup"));
            Assert.False(Asked("BilkajagtenNoMoreTriesPopup"));

            Guess(board, wrong);
            Guess(board, wrong);
            Assert.True(Asked("BilkajagtenNoMoreTriesPopup"));
            Guess(board, ThisWeeksCode);
            Assert.Equal(3, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
            Assert.Empty(PopupMediator.Instance.ActivePopups.OfType<BunRewardPopup>());
        }
    

        [Fact]
        public void A_known_promo_code_is_accepted_and_an_unknown_one_refused()
        {
            Server.AddPromoCode("SOMMER24");
            var backend = new GameObject("promo").AddComponent<PromoCodeBackend>();
            var answers = new System.Collections.Generic.List<(bool ok, long status)>();
            backend.PutJSON(PVSettings.PromocodesURL, backend.GenerateDataJson("sommer24"), (ok, status, _) => answers.Add((ok, status)));
            backend.PutJSON(PVSettings.PromocodesURL, backend.GenerateDataJson("VINTER99"), (ok, status, _) => answers.Add((ok, status)));
            EngineLoop.RunUntil(() => answers.Count == 2, 5f);
            Assert.Contains((true, 200L), answers);
            Assert.Contains((false, 404L), answers);
        }

        static Quavitec.Views.Popups.ReviewPopup ReviewPrompt()
        {
            // The prefab's five stars, each with its animator, and its store link.
            var prefab = Resources.Load<GameObject>("ReviewPopup").GetComponent<Quavitec.Views.Popups.ReviewPopup>();
            var stars = Enumerable.Range(1, 5).Select(i => new GameObject("star" + i, typeof(UnityEngine.UI.Image))).ToArray();
            foreach (var star in stars) star.transform.SetParent(prefab.transform);
            prefab.googleURL = "https://store.example/game";
            typeof(Quavitec.Views.Popups.ReviewPopup).GetField("stars", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(prefab, stars.Select(s => s.AddComponent<PopupButton>()).ToArray());
            typeof(Quavitec.Views.Popups.ReviewPopup).GetField("starAnimators", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(prefab, stars.Select(s => new GameObject("fill", typeof(Animator)) { transform = { parent = s.transform } }.GetComponent<Animator>()).ToArray());
            return Open<Quavitec.Views.Popups.ReviewPopup>("ReviewPopup");
        }

        [Fact]
        public void Four_or_five_stars_open_the_store_and_one_to_three_the_text_form()
        {
            Tap(ReviewPrompt(), "star4");
            Assert.Contains("https://store.example/game", Application.OpenedURLs);
            Assert.False(Asked("ReviewTextPopup"));

            Application.OpenedURLs.Clear();
            PopupMediator.ClosePopup("ReviewPopup");
            EngineLoop.RunSeconds(1.1f);
            Tap(ReviewPrompt(), "star3");
            Assert.Empty(Application.OpenedURLs);
            Assert.True(Asked("ReviewTextPopup"));
        }
    

        static void SetField(object target, string field, object value)
            => target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);

        /// <summary>The add-child popup's prefab: its state machine's graph and a view under it for each state.</summary>
        static RalneLia.ChildrenAccountFlow.AddChildFlowPopup ChildFlow(RalneLia.ChildrenAccountFlow.AddChildFlowPopup.AddChildFlowVO vo)
        {
            var manager = Resources.Load<GameObject>("AddChildFlowPopup").GetComponentInChildren<RalneLia.ChildrenAccountFlow.AddChildFlowStateMachine>(true);
            if (manager.GetComponentsInChildren<RalneLia.ChildrenAccountFlow.AddChildFlowState>(true).Length == 0)
            {
                typeof(MidaVel.GameTemplate.GenericStateMachine.StateMachineDefaultManager).GetField("IsMonoBehaviourSelfContained", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, true);
                manager.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AddChildFlowStateMachine");
                foreach (var (view, id) in new[] { ("AddChild", "AddChild"), ("AddChildDone", "AddDone"), ("DeleteChild", "DeleteChild"), ("DeleteChildDone", "DeleteDone") })
                {
                    var asset = Resources.Load<RalneLia.ChildrenAccountFlow.AddChildFlowState>(view);
                    asset.gameObject.SetActive(false);
                    var state = Object.Instantiate(asset);
                    state.name = view;
                    state.stateId = new MidaVel.GameTemplate.GenericStateMachine.StateId(id);
                    state.transform.SetParent(manager.transform);
                    if (state is RalneLia.ChildrenAccountFlow.AddChild)
                        state.GetComponentInChildren<MidaVel.Plugin.SignupWizard_2_0.UI_AnimateableInputField>(true).gameObject.AddComponent<PopupButton>();
                    // Each view's buttons have their own action ids.
                    foreach (var button in state.GetComponentsInChildren<PopupButton>(true))
                        (button.overrideUIAction, button.customUIAction) = (true, view + "." + button.name);
                }
            }
            return Open<RalneLia.ChildrenAccountFlow.AddChildFlowPopup>("AddChildFlowPopup", vo);
        }

        static void AddChild(string name)
        {
            var popup = ChildFlow(new RalneLia.ChildrenAccountFlow.AddChildFlowPopup.AddChildFlowVO { behaviour = RalneLia.ChildrenAccountFlow.AddChildFlowPopup.AddChildFlowVO.Behaviour.Add });
            var form = popup.GetComponentInChildren<RalneLia.ChildrenAccountFlow.AddChild>();
            EngineInput.Choose(Child(form, "genderInput"), 2);
            Tap(form, "birthdayInput");
            Assert.False(Child(form, "addButton").GetComponent<PopupButton>().interactable);
            EngineInput.Type(Child(form, "nameInput"), name);
            Tap(form, "addButton");
            Tap(popup.GetComponentInChildren<RalneLia.ChildrenAccountFlow.AddChildDone>(), "okButton");
        }

        [Fact]
        public void A_child_is_added_edited_and_deleted_through_the_add_child_flow()
        {
            AddChild("Ida");
            var ida = Assert.Single(AccountService.Player.childs);
            Assert.Equal(("Ida", 1, "1986-08-20", false), (ida.profileData.name, ida.profileData.gender, ida.profileData.birthdate, ida.profileData.isDefaultCreated));

            AddChild("Bo");
            Assert.Equal(new[] { "Ida", "Bo" }, AccountService.Player.childs.Select(c => c.profileData.name));

            var popup = ChildFlow(new RalneLia.ChildrenAccountFlow.AddChildFlowPopup.AddChildFlowVO
            {
                behaviour = RalneLia.ChildrenAccountFlow.AddChildFlowPopup.AddChildFlowVO.Behaviour.Edit, childForEdit = AccountService.Player.childs[1]
            });
            Tap(popup.GetComponentInChildren<RalneLia.ChildrenAccountFlow.DeleteChild>(), "okButton");
            Assert.Equal("Ida", Assert.Single(AccountService.Player.childs).profileData.name);
            Tap(popup.GetComponentInChildren<RalneLia.ChildrenAccountFlow.DeleteChildDone>(), "okButton");
            Assert.Empty(PopupMediator.Instance.ActivePopups);
        }

        [Fact]
        public void A_seventh_child_is_refused()
        {
            for (int i = 0; i < 7; i++)
                Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            Assert.Equal(6, AccountService.Player.childs.Length);
        }
    

        [Fact]
        public void The_voucher_list_loads_and_offers_the_active_vouchers_nearest_the_players_points()
        {
            _ = Singleton<VoucherAdService>.Instance;
            EngineLoop.RunSeconds(1f);
            AccountService.Player.vp = 260;
            Assert.Equal(new[] { "Bog efter eget valg", "Is i frikvarteret" }, VoucherAdService.GetCloseVouchers(2).Select(v => v.name));
        }
    }
}
