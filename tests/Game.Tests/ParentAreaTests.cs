/*
 * Tests the parent area popups and the world map's widgets against the in-process server. Each
 * test is built by the constructor, which sets the platform to Android and boots a returning
 * player to the world map, so every test starts logged out on the map. Popups are opened through
 * PopupMediator or by taps, and the helpers treat the last active popup as the one on top. Each
 * tap helper runs a fixed amount of game time so opening and closing animations finish before the
 * next step reads the popup stack.
 */
using System.Linq;
using com.adjust.sdk;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using RalneLia.ChildrenAccountFlow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The parent area's services, with the popups' shipped data, from a booted world map.</summary>
    public class ParentAreaTests : GameTest
    {
        public ParentAreaTests()
        {
            EngineSettings.Platform = RuntimePlatform.Android; // the pickers open on a phone only
            SaveReturningPlayer();
            BootToWorldMap();
        }

        /// <summary>
        /// The platform goes back to LinuxPlayer after the base cleanup, so the next test class
        /// doesn't boot as a phone.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            EngineSettings.Platform = RuntimePlatform.LinuxPlayer;
        }

        /// <summary>
        /// Runs 1.1 s so the popup finishes opening, then casts the last active popup to T; the
        /// cast fails if another popup is on top by then.
        /// </summary>
        static T Open<T>(string name, object viewObject = null) where T : Popup
        {
            PopupMediator.OpenPopup(name, viewObject);
            EngineLoop.RunSeconds(1.1f);
            return (T)PopupMediator.Instance.ActivePopups.Last();
        }

        static string[] Popups => PopupMediator.Instance.ActivePopups.Select(p => p.name).ToArray();
        /// <summary>
        /// The most recently opened popup that is still active.
        /// </summary>
        static Popup Top => PopupMediator.Instance.ActivePopups.Last();

        /// <summary>The object of that name under the parent, an active one before an inactive one.</summary>
        static GameObject Child(Component parent, string name) => parent.GetComponentsInChildren<Transform>(true)
            .Where(t => t.name == name).OrderBy(t => !t.gameObject.activeInHierarchy).First().gameObject;

        /// <summary>
        /// Runs 1.5 s after the tap so the popup a button opens or closes has settled.
        /// </summary>
        static void Tap(Component parent, string child)
        {
            EngineInput.Tap(Child(parent, child));
            EngineLoop.RunSeconds(1.5f);
        }

        /// <summary>
        /// Finds a map object by its exact name, unlike Tap, which searches only under a parent.
        /// </summary>
        static void TapMap(string name)
        {
            EngineInput.Tap(Find<Transform>(name).gameObject);
            EngineLoop.RunSeconds(1.5f);
        }

        static string Text(Component parent, string child) => Child(parent, child).GetComponent<TMP_Text>().text;

        /// <summary>The parent area (as the captcha opens it) with one of its sections chosen by its toggle.</summary>
        static ParentAreaPopup ParentArea(string section = "account")
        {
            // The account section shows by default, so only other sections need their toggle,
            // named by the section plus "Toggle" (for example "supportToggle").
            var area = Open<ParentAreaPopup>("ParentAreaPopup");
            if (section != "account") Tap(area, section + "Toggle");
            return area;
        }

        static void LogIn(string email)
        {
            // Registers the user on the server first, then logs in through the backend and waits
            // until the callback runs, whatever its result.
            Server.AddUser(email, "secret1");
            var done = false;
            IdentityBackend.Instance.Login(email, "secret1", r => done = true);
            EngineLoop.RunUntil(() => done, 10f);
        }

        [Fact]
        public void My_account_and_the_voucher_shop_open_with_the_users_token_and_a_page_message_refreshes_the_points()
        {
            var vouchers = Open<VoucherPopup>("VoucherPopup", new VoucherPopupVO { Player = AccountService.Player });
            Tap(vouchers, "accountButton");
            // Exactly one web view is open, and its URL carries the logged-in user's token.
            var page = UniWebView.Live.Single();
            Assert.StartsWith("https://auth.reward-portal.example/login/", page.Url);
            Assert.Contains("token=" + IdentityBackend.Instance.UserToken, page.Url);
            Assert.Contains("for user", page.PageText);
            // Captured while the voucher popup is the one shown, to compare with the label on top
            // after the refresh.
            var closedLabel = Find<TMPro.TextMeshProUGUI>("VPLabel");

            // The first page's popup is closed before the second button, so Single again finds
            // just one web view.
            PopupMediator.ClosePopup("WebViewPopup");
            EngineLoop.RunSeconds(1.1f);
            Tap(vouchers, "vouchersButton");
            page = UniWebView.Live.Single();
            Assert.Contains("/voucher-shop/", page.Url);
            Assert.Contains("token=" + IdentityBackend.Instance.UserToken, page.Url);

            // The player's points are set before the page message, and 4.5 s lets the refresh run;
            // the new value shows on the top popup's label, while the label captured earlier keeps
            // its old text.
            AccountService.Player.vp = 250;
            UniWebView.ReceiveMessage("uniwebview://vouchers-updated");
            EngineLoop.RunSeconds(4.5f);
            Assert.Equal("250", Text(Top, "VPLabel"));
            Assert.NotEqual("250", closedLabel.text);
        }

        [Fact]
        public void Logging_in_from_the_account_panel_shows_the_account_and_logging_out_reloads_the_map_logged_out()
        {
            Server.AddUser("far@example.dk", "secret1");
            var area = ParentArea();
            // Logged out, the account section shows its logged-out panel.
            Assert.True(Child(area, "logOutPanel").activeSelf);
            Tap(area, "logInButton");
            Tap(Top, "loginButton");
            EngineInput.Type(Child(Top, "emailInputField"), "far@example.dk");
            Tap(Top, "nextButton");
            EngineInput.Type(Child(Top, "passwordInputField"), "secret1");
            Tap(Top, "nextButton");
            // The wizard asks the new user's profile and consents before it closes.
            foreach (var (field, text) in new[] { ("firstNameInput", "Far"), ("lastNameInput", "Holm"), ("zipCodeInput", "8000") })
                EngineInput.Type(Child(Top, field), text);
            // Birthday and country open native pickers, which open only on a phone, so the pickers
            // are answered directly.
            Tap(Top, "birthdayInput");
            NativePicker.Instance.PickDate(new System.DateTime(1980, 1, 2));
            Tap(Top, "countryInput");
            NativePicker.Instance.PickOption("Danmark");
            Tap(Top, "nextButton");
            // The consent step has two pages, each accepted in full and then moved past.
            for (int i = 0; i < 2; i++)
            {
                Tap(Top, "acceptAllButton");
                Tap(Top, "nextButton");
            }
            Tap(Top, "playGameButton");
            Assert.True(Child(area, "logInPanel").activeSelf);
            Assert.True(Child(area, "logOutButton").activeSelf);

            Tap(area, "logOutButton");
            // Logging out reloads the map, so the wait also needs the map's controller to be
            // present before the checks.
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap" && Find<Transform>("WorldMapController") != null, 10f);
            Assert.False(PlayerUtility.IsLoggedIn);
            Assert.True(Child(ParentArea(), "logOutPanel").activeSelf);
        }

        /// <summary>Adds a child through the open add-child form.</summary>
        static void FillForm(string name, int gender)
        {
            // Run with the add-child popup on top; the add button stays disabled until a name is
            // typed, even with gender and birthday chosen.
            var form = Top.GetComponentInChildren<AddChild>();
            EngineInput.Choose(Child(form, "genderInput"), gender);
            Tap(form, "birthdayInput");
            NativePicker.Instance.PickDate(new System.DateTime(2018, 3, 4));
            Assert.False(Child(form, "addButton").GetComponent<PopupButton>().interactable);
            EngineInput.Type(Child(form, "nameInput"), name);
            Tap(form, "addButton");
        }

        [Fact]
        public void A_child_slot_adds_edits_and_deletes_a_child_and_the_first_fires_ChildAdded()
        {
            var area = ParentArea();
            // Logged out, a child slot shows the login message instead of the form.
            Tap(area, "childButton0");
            Assert.Equal("LoginMessagePopup", Top.name);
            PopupMediator.ClosePopup(Top);
            EngineLoop.RunSeconds(1.1f);

            LogIn("mor2@example.dk");
            Tap(area, "childButton0");
            FillForm("Ida", 2);
            // The first child added sends the child-added tracking token.
            Assert.Contains("YOUR_CHILD_ADDED_TOKEN", Adjust.StandIn.Tracked);
            Tap(Top, "addAgainButton");
            FillForm("Bo", 1);
            Tap(Top, "okButton");
            // The stored gender is one less than the option chosen, so option 2 gives 1 and option
            // 1 gives 0, and the birthdate is stored as year-month-day.
            Assert.Equal(new[] { ("Ida", 1, "2018-03-04"), ("Bo", 0, "2018-03-04") },
                AccountService.Player.childs.Select(c => (c.profileData.name, c.profileData.gender, c.profileData.birthdate)));
            Assert.Equal("Bo", Text(Child(area, "childButton1").transform, "label"));

            Tap(area, "childButton1");
            // Cancelling an edit closes its popup and leaves both children.
            Tap(Top, "cancelButton");
            Assert.Equal(new[] { "ParentAreaPopup" }, Popups);
            Assert.Equal(2, AccountService.Player.childs.Length);

            Tap(area, "childButton1");
            // The first ok leads to a confirmation naming the child, and the second ok deletes it,
            // so the slot shows its empty label again.
            Tap(Top, "okButton");
            Assert.Equal("Bo", Text(Top, "textName"));
            Tap(Top, "okButton");
            Assert.Equal("Ida", Assert.Single(AccountService.Player.childs).profileData.name);
            Assert.Equal("Opret barn", Text(Child(area, "childButton1").transform, "label"));
        }

        [Fact]
        public void Settings_show_the_selected_childs_avatar_and_name_and_another_child_can_be_selected()
        {
            var lookup = Resources.Load<ChildAvatarLookup>("ChildAvatarLookup");
            // Each event adds a child to the player's list; the asserts below show index 1 is the
            // first of these two.
            foreach (var (name, gender, avatar) in new[] { ("Ida", Gender.Girl, 2), ("Bo", Gender.Boy, 1) })
                Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child
                    { profileData = { name = name, gender = gender, avatar = avatar, isDefaultCreated = false } } });

            AccountService.Child = AccountService.Player.childs[1];
            var settings = Open<SettingsPopup>("SettingsPopup");
            Assert.Equal("Ida", Text(settings, "selectedChildName"));
            // The avatar number selects the sprite from the list for the child's gender, here
            // index 2 of the girl list.
            Assert.Same(lookup.girlAvatarSprites[2], Child(settings, "selectedChildAvatar").GetComponent<Image>().sprite);

            Tap(settings, "selectChildButton");
            Tap(Top, "child2");
            Assert.Equal("Bo", AccountService.Child.profileData.name);
            // Reopened so the popup reads the newly selected child.
            settings = Open<SettingsPopup>("SettingsPopup");
            Assert.Equal("Bo", Text(settings, "selectedChildName"));
            Assert.Same(lookup.boyAvatarSprites[1], Child(settings, "selectedChildAvatar").GetComponent<Image>().sprite);
        }

        [Fact]
        public void A_support_ticket_reaches_the_server_and_an_invalid_email_is_refused()
        {
            var area = ParentArea("support");
            var send = Child(area, "sendButton");
            EngineInput.Type(Child(area, "nameInput"), "Mor");
            EngineInput.Type(Child(area, "messageInput"), "Spillet hænger");
            EngineInput.Type(Child(area, "emailInput"), "mor@example");
            // An email without a dot after the at sign hides the send button; a full address shows
            // it again.
            Assert.False(send.activeSelf);

            EngineInput.Type(Child(area, "emailInput"), "mor@example.com");
            Assert.True(send.activeSelf);
            Tap(area, "sendButton");
            // Waits until the server holds a ticket with this email; Last then reads the newest
            // ticket.
            EngineLoop.RunUntil(() => Server.Tickets.Any(t => t.Email == "mor@example.com"), 5f);
            var ticket = Server.Tickets.Last();
            Assert.Equal("Mor", ticket.Name);
            Assert.StartsWith("Spillet hænger", ticket.Body);
            // After sending, the message field is replaced by the confirmation text.
            Assert.Equal("Tak! Din besked er blevet sendt.", Child(area, "messageInput").GetComponent<TMP_InputField>().text);
        }

        [Fact]
        public void The_kids_club_offer_shows_a_member_the_barcode_and_a_non_member_the_sign_up()
        {
            Server.AddKidsClubMember("klub@example.dk");
            var area = ParentArea("club");
            Tap(area, "offerImageButton");
            // The offer asks for an email first; an address the server doesn't know as a member
            // leads to the pre-signup popup.
            Assert.Equal("ChildrenClubSignupEnterEmail", Top.name);

            EngineInput.Type(Child(Top, "emailInputField"), "ny@example.dk");
            Tap(Top, "activateButton");
            Assert.Equal("ChildrensClubPreSignupPopup", Top.name);
            Tap(Top, "closeButton");
            Tap(area, "offerImageButton");
            // The member's address is typed with an upper-case first letter; it is still accepted,
            // and it is stored in lower case.
            EngineInput.Type(Child(Top, "emailInputField"), "Klub@example.dk");
            Tap(Top, "activateButton");
            EngineLoop.RunSeconds(4f);
            Assert.Equal("BarcodePopup", Top.name);
            Assert.Equal("klub@example.dk", PVStorage.GetString(ChildrensClubArea.MELRIRIX_CHILDRENS_CLUB_EMAIL_KEY, ""));
        }

        [Fact]
        public void Logged_out_the_voucher_widget_opens_the_sign_up()
        {
            TapMap("vouchersButton");
            // Logged out, the voucher widget opens only the sign-up popup.
            Assert.Equal(new[] { "SignupPopup" }, Popups);
        }

        /// <summary>
        /// From Monday to Wednesday the date moves 3 days ahead before the week number is taken,
        /// with weeks starting on Monday and the first week being the first one with four days in
        /// the year; for example a Monday counts as the Thursday of its week.
        /// </summary>
        static int Week => System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
            System.DateTime.UtcNow.AddDays(System.DateTime.UtcNow.DayOfWeek >= System.DayOfWeek.Monday && System.DateTime.UtcNow.DayOfWeek <= System.DayOfWeek.Wednesday ? 3 : 0),
            System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);

        /// <summary>
        /// Each line of the codes asset holds week, year and code separated by commas; the line
        /// matching the current week and year gives its third column.
        /// </summary>
        static string ThisWeeksCode => Resources.Load<TextAsset>("BilkajagtenCodes").text.Split('\n')
            .Select(l => l.Split(',')).First(l => l[0] == Week.ToString() && l[1] == System.DateTime.UtcNow.Year.ToString())[2];

        /// <summary>The world map's weekly code widget, its intro's play button, then the code board.</summary>
        static BilkajagtenPopup CodeBoard()
        {
            TapMap("bilkajagtenButton");
            Tap(Top, "playButton");
            return (BilkajagtenPopup)Top;
        }

        /// <summary>Drags the characters of the code onto the board's slots, then submits.</summary>
        static void Guess(BilkajagtenPopup board, string code)
        {
            // Each character of the code is dragged to the slot at its position; a code "507"
            // drags character5 to slot0, character0 to slot1 and character7 to slot2.
            for (int i = 0; i < code.Length; i++)
                EngineInput.Drag(Child(board, "character" + code[i]), Child(board, "slot" + i));
            Tap(board, "submitButton");
        }

        [Fact]
        public void The_right_weekly_code_gives_the_bun_reward_and_records_the_guess()
        {
            Guess(CodeBoard(), ThisWeeksCode);

            // The reward popup is found by type, since it need not be the last popup, and shows
            // 500 buns.
            Assert.Equal("500", Text(PopupMediator.Instance.ActivePopups.OfType<BunRewardPopup>().Single(), "bunsLabel"));
            // The child keeps the week it guessed and an attempt count for that week, so the
            // widget opens the already-guessed popup afterwards.
            Assert.Equal(Week, AccountService.Child.guessedBilkajagtenForWeek);
            Assert.Equal(1, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
            Tap(Top, "closeButton"); // the reward, then the code board
            Tap(Top, "closeButton");
            TapMap("bilkajagtenButton");
            Assert.Equal("BilkajagtenAlreadyGuessedPopup", Top.name);
        }

        [Fact]
        public void A_wrong_weekly_code_uses_an_attempt_until_none_are_left()
        {
            var board = CodeBoard();
            // The guess always differs from this week's code, whatever that code is.
            var wrong = ThisWeeksCode == "111" ? "222" : "111";
            Guess(board, wrong);
            Assert.Equal(1, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
            // Each wrong guess uses one attempt; after the first, two are left.
            Assert.Equal("2", Text(Top, "triesLeftText"));
            Tap(Top, "closeButton");

            Guess(board, wrong);
            Tap(Top, "closeButton");
            Guess(board, wrong);
            // The third wrong guess uses the last attempt and shows the no-more-tries popup.
            Assert.Equal("BilkajagtenNoMoreTriesPopup", Top.name);
            Tap(Top, "closeButton");
            EngineLoop.RunSeconds(1f);
            // Closing that popup leaves no popup open, and the widget then opens only the
            // no-more-tries popup with three attempts recorded.
            Assert.Empty(Popups);
            TapMap("bilkajagtenButton");
            Assert.Equal("BilkajagtenNoMoreTriesPopup", Top.name);
            Assert.Equal(3, AccountService.Child.bilkajagtenAttempts[Week.ToString()]);
        }
    }
}
