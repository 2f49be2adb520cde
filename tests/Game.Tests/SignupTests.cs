/*
 * Walks the sign-up wizard panel by panel against the test server. It covers first-time play
 * without an account, email sign-up, email login, a password reset by emailed code, Facebook
 * sign-up and a partner member's prefilled profile. It also covers consents asked for after boot,
 * and a user token's claims and validity. The platform is set to Android for each test and put
 * back after it. Helpers find objects by the tail of their hierarchy path, tap or type and then
 * let time run, and Answer turns a callback call into a return value.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The sign-up wizard as a first-time player reaches it: the pre-login popup's login button.</summary>
    public class SignupTests : GameTest
    {
        public SignupTests()
        {
            EngineSettings.Platform = RuntimePlatform.Android; // the profile's pickers open on a phone only
        }

        public override void Dispose()
        {
            base.Dispose();
            // Puts the platform back so a following test that doesn't set it runs as LinuxPlayer.
            EngineSettings.Platform = RuntimePlatform.LinuxPlayer;
        }

        static string[] Open => PopupMediator.Instance.ActivePopups.Select(p => p.name).ToArray();

        /// <summary>The active object whose path ends with this one (e.g. "ResetPassword/buttons/nextButton").</summary>
        static GameObject At(string path) => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Last(g => ("/" + Path(g)).EndsWith("/" + path));

        /// <summary>
        /// Builds the path by recursing up to the root, e.g. nextButton under buttons under
        /// SignupResetPassword ends in "SignupResetPassword/buttons/nextButton". At puts '/' in
        /// front of both sides so a match starts at a name boundary, and
        /// "ResetPassword/buttons/nextButton" matches it while "Password/buttons/nextButton" does
        /// not.
        /// </summary>
        static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        /// <summary>
        /// A panel counts as shown when an active UI_SignupStep carries that object name;
        /// FindObjectsOfType skips inactive objects, so hidden panels don't count.
        /// </summary>
        static bool Shown(string panel) => UnityEngine.Object.FindObjectsOfType<UI_SignupStep>().Any(s => s.name == panel);

        static void Tap(string path)
        {
            EngineInput.Tap(At(path));
            EngineLoop.RunSeconds(1f);
        }

        static void Type(string path, string text)
        {
            // Text goes into the input's "field" child, the object that receives typed input.
            EngineInput.Type(At(path + "/field"), text);
            EngineLoop.RunSeconds(0.2f);
        }

        static void BootToPreLogin()
        {
            EngineLoop.Boot("Preload");
            // Waits up to 30 s for the pre-login popup to open, then runs 1 s more before the
            // first tap.
            EngineLoop.RunUntil(() => Open.Contains("PreLoginFlowPopup"), 30f);
            EngineLoop.RunSeconds(1f);
        }

        static void OpenWizard()
        {
            BootToPreLogin();
            Tap("PreLoginFlowPopup/loginButton");
            EngineLoop.RunSeconds(1f);
        }

        static void EnterCredentials(string panel, string email, string password)
        {
            Type(panel + "/emailInputField", email);
            Tap(panel + "/buttons/nextButton");
            Type(panel + "/passwordInputField", password);
            Tap(panel + "/buttons/nextButton");
        }

        /// <summary>The profile step's zip, birthday and country, both consents, then play on to the world map.</summary>
        static void FinishProfileAndConsents()
        {
            Type("zipCodeInput", "8000");
            Tap("birthdayInput");
            // Each pick follows the tap that opens its picker; the date chosen here is later read
            // back from the profile as "1985-09-08".
            NativePicker.Instance.PickDate(new DateTime(1985, 9, 8));
            Tap("countryInput");
            NativePicker.Instance.PickOption("Danmark");
            Tap("SignupCreateUserDetails/buttons/nextButton");
            foreach (var consent in new[] { "SignupConsentMidavel", "SignupConsentPartners" })
            {
                Tap(consent + "/acceptAllButton");
                Tap(consent + "/buttons/nextButton");
            }
            Tap("SignupCongratsComplete/playGameButton");
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 30f);
        }

        /// <summary>
        /// The call gets a setter that stores the answer and marks it answered, and the loop runs
        /// up to 10 s for that to happen; if it never does, default(T) comes back.
        /// </summary>
        static T Answer<T>(Action<Action<T>> call)
        {
            var answer = default(T);
            var answered = false;
            call(a => { answer = a; answered = true; });
            EngineLoop.RunUntil(() => answered, 10f);
            return answer;
        }

        [Fact]
        public void A_first_time_player_gets_the_pre_login_popup_and_plays_on_to_the_world_map()
        {
            BootToPreLogin();
            Assert.Equal(new[] { "PreLoginFlowPopup" }, Open);

            Tap("PreLoginFlowPopup/playButton");
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 30f);

            Assert.Equal("WorldMap", ActiveScene);
            Assert.True(BackendAdapter.Instance.GetPlayer().userCompletedLoginFlow);
            // Any logged error other than one starting "Could not play sound" fails the test.
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play sound"));
        }

        [Fact]
        public void Creating_an_account_fills_the_profile_gives_both_consents_and_ends_on_the_world_map()
        {
            OpenWizard();
            Tap("SignupIntro/signupButton");
            Tap("SignupFacebookOrEmail/emailButton");
            // With the email still empty, tapping the disabled next button shows the validation
            // text instead of advancing.
            Tap("SignupCreateUserEnterCredentials/buttons/nextDisabledButton");
            Assert.Equal("Det er ikke en gyldig e-mailadresse", At("SignupCreateUserEnterCredentials/emailInputField/errorText").GetComponent<TMP_Text>().text);
            // Email and password are separate steps, each typed and then confirmed with next.
            EnterCredentials("SignupCreateUserEnterCredentials", "ann@example.dk", "secret1");

            Assert.True(Shown("SignupCreateUserDetails"));
            Type("firstNameInput", "Ann");
            Type("lastNameInput", "Hansen");
            FinishProfileAndConsents();

            Assert.Equal("WorldMap", ActiveScene);
            Assert.True(IdentityBackend.Instance.HasPVUser);
            var profile = Answer<UserProfile>(done => IdentityBackend.Instance.GetProfileData((ok, p) => done(p)));
            // The profile name joins first and last name with a space, and the picked DateTime
            // comes back as yyyy-MM-dd.
            Assert.Equal(("Ann Hansen", "1985-09-08", "Danmark", "8000"), (profile.name, profile.birthday, profile.country, profile.zip));
            // needed reads false once both consent panels have been accepted.
            Assert.False(Answer<bool>(done => IdentityBackend.Instance.DoesAnyTermsNeedConsent((ok, needed, all) => done(needed))));
        }

        [Fact]
        public void Logging_in_with_email_and_password_signs_in_the_existing_user_and_asks_for_the_missing_profile()
        {
            Server.AddUser("bo@example.dk", "secret1");
            OpenWizard();
            Tap("SignupIntro/loginButton");
            EnterCredentials("SignupLoginUserEnterCredentials", "bo@example.dk", "secret1");

            Assert.True(IdentityBackend.Instance.HasPVUser);
            // The user added on the server has no profile, so login continues to the profile
            // details panel.
            Assert.True(Shown("SignupCreateUserDetails"));
        }

        [Fact]
        public void A_wrong_password_offers_a_reset_whose_emailed_code_sets_a_new_password_that_logs_in()
        {
            Server.AddUser("cai@example.dk", "secret1");
            OpenWizard();
            Tap("SignupIntro/loginButton");
            EnterCredentials("SignupLoginUserEnterCredentials", "cai@example.dk", "wrong-password");
            Assert.False(IdentityBackend.Instance.HasPVUser);
            // A refused login leaves no signed-in user and shows the password field's error text.
            Assert.True(At("SignupLoginUserEnterCredentials/passwordInputField/errorText").activeInHierarchy);

            Tap("SignupLoginUserEnterCredentials/forgotPasswordButton");
            Tap("SignupResetPassword/buttons/nextButton");
            // The recovery code is read from the server, where the emailed code is kept.
            Type("SignupResetPasswordVerifyCode/codeInputField", Server.RecoveryCode("cai@example.dk"));
            Tap("SignupResetPasswordVerifyCode/buttons/nextButton");
            Type("SignupResetPasswordEnterPassword/passwordInputField", "secret2");
            Tap("SignupResetPasswordEnterPassword/buttons/nextButton");
            Tap("SignupResetPasswordComplete/buttons/nextButton");

            Assert.True(Shown("SignupCreateUserDetails"));
            // The new password is checked with a separate login after the wizard has moved on.
            Assert.Equal(TokenResult.TokenOk, Answer<TokenResult>(done => IdentityBackend.Instance.Login("cai@example.dk", "secret2", r => done(r))));
        }

        [Fact]
        public void Signing_up_with_Facebook_logs_in_with_the_token_brings_the_Facebook_name_to_the_profile_and_closes_the_pre_login_popup()
        {
            // The same token is registered on the server and returned by the Facebook login, so
            // the backend accepts it when the game passes it on.
            Server.AddFacebookToken("fb-token-1");
            Facebook.Unity.FB.StandIn.GrantLogin("fb-token-1");
            OpenWizard();
            Tap("SignupIntro/signupButton");
            Tap("SignupFacebookOrEmail/facebookButton");
            EngineLoop.RunSeconds(1f);

            Assert.True(IdentityBackend.Instance.HasPVUser);
            Assert.True(Shown("SignupCreateUserDetails"));
            // The first name arrives from the Facebook login without any typing.
            Assert.Equal("Test", At("SignupCreateUserDetails/firstNameInput/field").GetComponent<TMP_InputField>().text);

            FinishProfileAndConsents();
            Assert.Equal("WorldMap", ActiveScene);
            Assert.Empty(Open);
        }

        [Fact]
        public void A_partner_member_who_agrees_gets_the_partner_profile_in_the_profile_step()
        {
            // The member record has a full name and a birthday with a time part, and the profile
            // step is expected to split the name and show only the date.
            Server.AddDalmeniaMember("dea@example.dk", "Dea Holm", "1990-05-01 00:00:00", 0, "Danmark", "2100");
            OpenWizard();
            Tap("SignupIntro/signupButton");
            Tap("SignupFacebookOrEmail/emailButton");
            EnterCredentials("SignupCreateUserEnterCredentials", "dea@example.dk", "secret1");

            // Agreeing to link the membership moves on to the profile step with its fields already
            // filled.
            Tap("SignupDalmeniaConnect/AgreeButton");
            Assert.True(Shown("SignupCreateUserDetails"));
            Assert.Equal(("Dea", "Holm", "1990-05-01", "2100"), (At("firstNameInput/field").GetComponent<TMP_InputField>().text,
                At("lastNameInput/field").GetComponent<TMP_InputField>().text, At("birthdayInput/text").GetComponent<TMP_Text>().text,
                At("zipCodeInput/field").GetComponent<TMP_InputField>().text));
        }

        [Fact]
        public void A_user_whose_consents_are_missing_gives_them_in_the_wizard_once_the_world_map_is_open()
        {
            // A user signed up elsewhere, with a full profile and the terms but not the marketing consent given, whose
            // token this device keeps from a login.
            Server.AddUser("eva@example.dk", "secret1");
            // Sets the account up over HTTP before boot: a login for the token, a profile write,
            // then a consent package with terms_conditions 1 and consent_form 0. The token is then
            // stored under the key the game reads, so boot starts signed in as this user.
            using (var http = new HttpClient())
            {
                // The whole response body is taken as the token text; UserToken.Create on it
                // supplies the user id for the URLs below.
                var token = http.PostAsync(Server.Url + "/email-auth.midavel.example/login",
                    new StringContent("{\"email\":\"eva@example.dk\",\"password\":\"secret1\"}")).Result.Content.ReadAsStringAsync().Result;
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                http.PutAsync(Server.Url + "/users.midavel.example/users/" + UserToken.Create(token).Id,
                    new StringContent("{\"name\":\"Eva\",\"birthday\":\"1980-01-02\",\"gender\":0,\"country\":\"Danmark\",\"zip\":\"8000\"}")).Wait();
                http.PutAsync(Server.Url + "/permissions.midavel.example/consents/packages?user=" + UserToken.Create(token).Id,
                    new StringContent("{\"application_id\":7,\"legal_package_id\":8,\"terms_conditions\":1,\"consent_form\":0}")).Wait();
                PVStorage.SetString("PVPlugin.AuthToken", token);
            }

            BootToWorldMap();
            // No tap opens the wizard: after boot it reaches the first consent panel by itself.
            EngineLoop.RunUntil(() => Shown("SignupConsentMidavel"), 10f);
            // The terms are asked for again: the marketing box alone doesn't make the step valid.
            Tap("SignupConsentMidavel/marketingToggle/toggle");
            Assert.True(At("SignupConsentMidavel/buttons/nextDisabledButton").activeInHierarchy);
            foreach (var consent in new[] { "SignupConsentMidavel", "SignupConsentPartners" })
            {
                Tap(consent + "/acceptAllButton");
                Tap(consent + "/buttons/nextButton");
            }
            Tap("SignupCongratsComplete/playGameButton");

            Assert.Empty(Open);
            Assert.False(Answer<bool>(done => IdentityBackend.Instance.DoesAnyTermsNeedConsent((ok, needed, all) => done(needed))));
        }

        [Fact]
        public void A_user_token_reads_its_claims_and_is_valid_until_half_its_life_has_passed()
        {
            long now = PVSettings.getTime();
            Func<long, long, UserToken> token = (iat, exp) => UserToken.Create("{\"JWT\":\"h." + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
                "{\"id\":\"u7\",\"role\":\"user\",\"iat\":" + iat + ",\"exp\":" + exp + "}")).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".s\"}");

            // Issued 1000 units before now and expiring 3000 after, a life of 4000 whose half
            // falls at now + 1000, still ahead, so it is valid.
            var fresh = token(now - 1000, now + 3000);
            Assert.Equal(("u7", "user", true, true), (fresh.Id, fresh.Role, fresh.HasPVUser, fresh.IsValid()));
            // The same 4000 life, issued 3000 before now: its half fell at now - 1000, so it is no
            // longer valid.
            Assert.False(token(now - 3000, now + 1000).IsValid());
            // An expiry earlier than the issue time is not valid.
            Assert.False(token(now + 10, now).IsValid());
            // A JWT value with no dot has no claims part, and Create returns null.
            Assert.Null(UserToken.Create("{\"JWT\":\"nodot\"}"));
        }
    }
}
