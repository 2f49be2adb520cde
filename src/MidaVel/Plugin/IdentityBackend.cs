/*
 * Keeps the player's signed-in identity in a singleton that survives scene loads in play mode. The
 * identity is a token string, persisted in PVStorage as AuthToken and parsed into UserToken, and
 * it comes from a device, email, recovery-code or Facebook login. Initialize sets DeviceID and
 * then reuses, refreshes or replaces the stored token. Every successful login passes through
 * TestAndStoreToken, which replaces both token members and dispatches a notification, so other
 * code learns of identity changes through Notifications. The profile, consent and password calls
 * build their URLs from UserToken.Id and answer through callbacks once their request coroutine
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using MidaVel.Plugin.SignupWizard_2_0;
using UnityEngine;

namespace MidaVel.Plugin
{
    /// <summary>
    /// Only the first instance to wake becomes Instance; any later one removes itself in Awake.
    /// </summary>
    public class IdentityBackend : MonoBehaviour, IIdentity
    {
        public static IdentityBackend Instance { get; private set; }

        private const string URL_LOGIN_DEVICE     = "https://device-auth.midavel.example/login";
        private const string URL_LOGIN_FACEBOOK   = "https://facebook-auth.midavel.example/login?facebook_token={0}&application_id={1}";
        private const string URL_LOGIN_EMAIL      = "https://email-auth.midavel.example/login";
        private const string URL_REGISTER_EMAIL   = "https://email-auth.midavel.example/register";
        private const string URL_USERS            = "https://users.midavel.example/users/{0}";
        private const string URL_USEREXISTS       = "https://users.midavel.example/email";
        private const string URL_RECOVER          = "https://email-auth.midavel.example/password/recovery";
        private const string URL_RECOVER_CONFIRM  = "https://email-auth.midavel.example/password/recovery/confirm";
        private const string URL_REFRESH_TOKEN    = "https://email-auth.midavel.example/token/refresh";
        private const string URL_CONSENT          = "https://permissions.midavel.example/consents/packages?user={0}";

        /// <summary>
        /// String keys passed to Notifications.Instance.Dispatch; listeners must match these values
        /// exactly, and several of the values differ from their constant names.
        /// </summary>
        public static class NotificationIds
        {
            public const string IdentityCreated      = "IdentityCreated";
            public const string IdentityLoaded       = "IdentityLoaded";
            public const string TokenExpired         = "TokenExpired";
            public const string TokenRefreshed       = "TokenRefreshed";
            public const string DeviceTokenFailed    = "DeviceTokenFailed";
            public const string UserCreated          = "UserCreated";
            public const string DuplicateUser        = "IdentityBackend.DuplicateUser";
            public const string TermsNeedUpdate      = "TermsNeedUpdating";
            public const string LoggedOut            = "User Logged out";
            public const string UINeedUpdate         = "UINeedUpdating";
        }

        public string                DeviceID  { get; private set; }
        public string                AuthToken
        {
            // Whenever the cached field is null or empty, a read falls back to PVStorage, so a
            // token saved in an earlier session is picked up lazily on first use.
            get
            {
                if (string.IsNullOrEmpty(_authToken))
                {
                    _authToken = PVStorage.GetString("PVPlugin.AuthToken");
                }

                return _authToken;
            }

            set
            {
                // Assigning null removes the stored key as well as the cache, which is how Logout
                // forgets the identity across restarts; any other value, including an empty
                // string, is written through to storage.
                if (value == null)
                {
                    PVStorage.DeleteKey("PVPlugin.AuthToken");
                }
                else
                {
                    PVStorage.SetString("PVPlugin.AuthToken", value);
                }

                _authToken = value;
            }
        }
        public UserToken             UserToken { get; private set; }
        /// <summary>
        /// False when no token is held, so callers need not null-check UserToken first.
        /// </summary>
        public bool                  HasPVUser => UserToken?.HasPVUser ?? false;
        /// <summary>
        /// Checks IsInitialized first, so the login state is only read from an initialized SDK.
        /// </summary>
        public bool                  LoggedInWithFB => FB.IsInitialized && FB.IsLoggedIn;

        private string _authToken;

        public void Awake()
        {
            // A duplicate destroys only this component, not its GameObject, and returns before
            // Instance is touched.
            if (Instance)
            {
                Debug.LogError("We should never have more of these and it will be destroyed, kill me please!");
                Destroy(this);

                return;
            }
            Instance = this;

            // DontDestroyOnLoad is only called in play mode, so outside play the object stays tied
            // to its scene.
            if (Application.isPlaying)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Coroutine that sets DeviceID, waits for the Facebook SDK and then ends in one of three
        /// ways: a stored token refreshed, a stored token kept as it is when offline, or a new
        /// device token. Other members read UserToken.Id, which is set along these paths; a
        /// non-null id overrides the system's device identifier.
        /// </summary>
        public IEnumerator Initialize(string id = null)
        {
            UserProfileJsonExporter.Initialize();

            DeviceID = id ?? SystemInfo.deviceUniqueIdentifier;
            // Polls every 0.1 s of real time, unaffected by Time.timeScale, until the SDK is
            // initialized; when no Facebook app ID is configured, the loop is skipped entirely.
            for (; !string.IsNullOrEmpty(FB.AppId) && !FB.IsInitialized;)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // With no stored token, any existing Facebook session is logged out before a device
            // login, so a new device identity is not paired with a leftover Facebook login.
            if (AuthToken == null)
            {
                Debug.Log("Are we logged in on FB? " + FB.IsLoggedIn);
                if (FB.IsLoggedIn)
                {
                    FB.LogOut();
                }

                yield return CreateDeviceToken();
            }
            else
            {
                // A stored token that fails to parse or is no longer valid is replaced with a
                // device token; listeners get IdentityCreated from TestAndStoreToken first and
                // TokenExpired afterwards.
                UserToken = UserToken.Create(AuthToken);
                if (UserToken == null || !UserToken.IsValid())
                {
                    yield return CreateDeviceToken();
                    Notifications.Instance.Dispatch(NotificationIds.TokenExpired);
                    yield break;
                }

                // if we aren't connected to the internet the token is 
                // risks getting messed up if we ask for a refresh now
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Set only inside the success callback and read after the refresh coroutine
                    // has finished; on success the refreshed token is stored, IdentityLoaded is
                    // sent and terms consent is checked.
                    var tokenRefreshSuceeded = false;
                    // Try to update the token
                    yield return HttpHelpers.PostCo(URL_REFRESH_TOKEN, "{}", (success, rc, data) =>
                    {
                        if (success)
                        {
                            tokenRefreshSuceeded = success;
                            TestAndStoreToken(NotificationIds.TokenRefreshed, data);
                            Notifications.Instance.Dispatch(NotificationIds.IdentityLoaded, UserToken);
                            CheckTermsOnLogin();
                        }
                        else
                        {
                            PVLog.LogError("Refreshing token failed. " + rc + " " + data);
                        }
                    });

                    // A failed refresh falls back to a new device login, again followed by
                    // TokenExpired.
                    if (!tokenRefreshSuceeded)
                    {
                        // We didn't get a new token for some reason, so we are going to forcibly request a new one now.
                        yield return CreateDeviceToken();
                        Notifications.Instance.Dispatch(NotificationIds.TokenExpired);
                    }

                }
                else
                {
                    // Offline, the stored token is used without a refresh and is announced as
                    // loaded.
                    Notifications.Instance.Dispatch(NotificationIds.IdentityLoaded, UserToken);
                }
            }

            yield break;
        }

        /// <summary>
        /// Logs in with DeviceID and the application ID. Success stores the token and sends
        /// IdentityCreated; failure sends DeviceTokenFailed and leaves the current token untouched.
        /// </summary>
        private IEnumerator CreateDeviceToken()
        {
            yield return HttpHelpers.PostCo(URL_LOGIN_DEVICE, JsonMapper.ToJson(new
            {
                device_id = DeviceID,
                application_id = PVSettings.Instance.ApplicationID
            }), (success, rc, data) =>
            {
                if (success)
                {
                    TestAndStoreToken(NotificationIds.IdentityCreated, data);
                }
                else
                {
                    PVLog.LogError("Something went wrong when trying to get the device token: " + data);
                    Notifications.Instance.Dispatch(NotificationIds.DeviceTokenFailed);
                }
            });
        }

        /// <summary>
        /// Shared by every login path; data is the raw token string from the server. A result is
        /// accepted only when UserToken.Create returns non-null; otherwise nothing changes and
        /// false is returned, so the previous identity survives a bad response.
        /// </summary>
        private bool TestAndStoreToken(string notification, string data)
        {
            var token = UserToken.Create(data);
            if (token == null)
            {
                PVLog.LogError("The token we got was not valid!\n" + data);
                return false;
            }

            // Both token members are updated before the notification goes out, so listeners
            // already see the new identity.
            UserToken = token;
            AuthToken = data;

            Notifications.Instance.Dispatch(notification, UserToken);
            PVLog.Log("PlayerID: " + UserToken.Id + ". PV user: " + HasPVUser);
            return true;
        }

        /// <summary>
        /// Clears the in-memory and stored token, ends any Facebook session and announces
        /// LoggedOut. It then immediately starts a new device login, so the app falls back to a
        /// device identity.
        /// </summary>
        public void Logout()
        {
            AuthToken = null;
            UserToken = null;
            if (FB.IsLoggedIn) FB.LogOut();
            Notifications.Instance.Dispatch(NotificationIds.LoggedOut);
            StartCoroutine(CreateDeviceToken());
        }

        public void DoesUserExist(string email, DoesUserExistResult callback)
        {
            StartCoroutine(DoesUserExistCo(email, callback));
        }

        /// <summary>
        /// Maps the PUT outcome to a sign-in choice: success means the email is free (NewEmail),
        /// HTTP 409 means it is taken (EmailExists), and anything else, including responseCode left
        /// at -1, becomes Error.
        /// </summary>
        private IEnumerator DoesUserExistCo(string email, DoesUserExistResult callback)
        {
            bool success = false;
            long responseCode = -1;
            yield return StartCoroutine(HttpHelpers.PutCo(URL_USEREXISTS, JsonMapper.ToJson(new {email}), (s, r, d) =>
            {
                success = s;
                responseCode = r;
            }));

            if (success)
            {
                callback.Invoke(SigninOrCreateResults.NewEmail);
            }
            else if (responseCode == 409)
            {
                callback.Invoke(SigninOrCreateResults.EmailExists);
            }
            else
            {
                // We don't know what to do in this scenario so lets gtf out of here
                callback.Invoke(SigninOrCreateResults.Error);
            }
        }

        public void Login(string email, string password, LoginUserResult callback)
        {
            StartCoroutine(LoginCo(email, password, callback));
        }

        private IEnumerator LoginCo(string email, string password, LoginUserResult callback)
        {
            bool success = false;
            long responseCode = -1;
            string data = string.Empty;
            yield return StartCoroutine(HttpHelpers.PostCo(URL_LOGIN_EMAIL, JsonMapper.ToJson(new {
                              email,
                              password,
                              application_id = PVSettings.Instance.ApplicationID
                    }), (s, r, d) =>
            {
                success = s;
                responseCode = r;
                data = d;
            }));

            // There are three outcomes. Success returns TokenOk or TokenNotOkay, depending on
            // whether the returned token parses. An HTTP 500 whose body contains the
            // incorrect-password text counts as wrong credentials (TokenNotOkay). Any other
            // failure, such as a 404, reports NetworkError.
            if (success)
            {
                // Process the data
                var tokenSuccess = TestAndStoreToken(NotificationIds.IdentityCreated, data);
                callback.Invoke(tokenSuccess ? TokenResult.TokenOk : TokenResult.TokenNotOkay);
            }
            else if (responseCode == 500 && data.Contains("password is not correct"))
            {
                callback.Invoke(TokenResult.TokenNotOkay);
            }
            else
            {
                Debug.LogError("LoginCo: " + responseCode + " " + data);
                callback.Invoke(TokenResult.NetworkError);
            }
        }

        public void GetProfileData(Action<bool, UserProfile> callback)
        {
            // UserToken must be set, because its Id forms the URL; the callback gets the parsed
            // profile on success and null otherwise.
            string url = string.Format(URL_USERS, UserToken.Id);
            StartCoroutine(HttpHelpers.GetCo(url, (success, r, d) =>
            {
                HttpHelpers.LogResponseError("Get user profile", success, r, d);
                if (success)
                {
                    var profile = UserProfile.FromJson(d);
                    callback.Invoke(success, profile);
                }
                else
                    callback.Invoke(success, null);
            }));
        }

        public void SetProfileData(UserProfile profile, Action<bool> callback)
        {
            // The whole profile is serialized with JsonMapper and PUT to the user resource keyed
            // by UserToken.Id; the callback receives only the success flag.
            string url = string.Format(URL_USERS, UserToken.Id);
            var d = JsonMapper.ToJson(profile);
            Debug.Log("Data: " + d);
            StartCoroutine(HttpHelpers.PutCo(url, d, (success, r, data) =>
            {
                if (!success)
                    HttpHelpers.LogResponseError("Set user profile", success, r, data);

                callback.Invoke(success);
            }));
        }

        public void RequestResetPassword(string email, Action<bool> callback)
        {
            StartCoroutine(RecoverPasswordCo(email, callback));
        }

        /// <summary>
        /// The callback gets only the request's success flag; a failure is logged with its response
        /// code and body.
        /// </summary>
        private IEnumerator RecoverPasswordCo(string email, Action<bool> callback)
        {
            bool success = false;
            long responseCode = -1;
            string data = string.Empty;
            yield return StartCoroutine(HttpHelpers.PutCo(URL_RECOVER, JsonMapper.ToJson(new {email}), (s, rc, d) =>
            {
                success = s;
                responseCode = rc;
                data = d;
            }));
            if (!success)
            {
                Debug.LogError("Recover password: " + responseCode + " " + data);
            }

            callback.Invoke(success);
        }

        public void CreateUser(string email, string password, CreateUserResult callback)
        {
            StartCoroutine(CreateUserCo(email, password, callback));
        }

        private IEnumerator CreateUserCo(string email, string password, CreateUserResult callback)
        {
            // Starts as OK. A successful registration keeps OK and stores the returned token; a
            // 409 becomes DuplicateUser and also broadcasts DuplicateUser; anything else becomes
            // Error.
            CreateUserResults result = CreateUserResults.OK;
            yield return StartCoroutine(HttpHelpers.PostCo(URL_REGISTER_EMAIL, JsonMapper.ToJson(new {
                              email,
                              password,
                              application_id = PVSettings.Instance.ApplicationID
                    }), (s, r, d) =>
            {
                HttpHelpers.LogResponseError("Create user", s, r, d);
                if (s)
                {
                    TestAndStoreToken(NotificationIds.IdentityCreated, d);
                }
                else if (r == 409)
                {
                    result = CreateUserResults.DuplicateUser;
                    Notifications.Instance.Dispatch(NotificationIds.DuplicateUser);
                }
                else
                {
                    result = CreateUserResults.Error;
                }
            }));
            callback.Invoke(result);
        }

        public void VerifyRecoverPasswordCode(string code, string email, Action<TokenResult> callback)
        {
            StartCoroutine(VerifyForgotPasswordCodeCo(code, email, callback));
        }

        /// <summary>
        /// The confirm response body is itself treated as the token, so a correct code signs the
        /// user in directly. TokenNotOkay means the body did not parse; NetworkError covers any
        /// failed request.
        /// </summary>
        private IEnumerator VerifyForgotPasswordCodeCo(string code, string email, Action<TokenResult> callback)
        {
            bool success = false;
            string jwtToken = string.Empty;
            yield return StartCoroutine(HttpHelpers.PutCo(URL_RECOVER_CONFIRM, JsonMapper.ToJson(new { email, authorization_code = code }), (s, r, d) =>
            {
                success = s;
                jwtToken = d;
            }));
            if(success)
            {
                var tokenSucceeds = TestAndStoreToken(NotificationIds.IdentityCreated, jwtToken);
                callback(tokenSucceeds ? TokenResult.TokenOk : TokenResult.TokenNotOkay);
            }
            else
            {
                callback(TokenResult.NetworkError);
            }
        }

        /// <summary>
        ///     Callback will get called on Succcess/Failure of setting the user up with FB
        /// </summary>
        public void ConnectWithFacebook(ConnectedToFacebook callback, string[] permissions)
        {
            // A null permissions array falls back to this default set; custom sets need to include
            // email, because the granted permissions are checked for it below.
            if (permissions == null)
                permissions = new[] {
                    "public_profile",
                    "email",
                    "user_friends", //needs special permissions
                    "user_birthday"
                };
            Debug.Log("Fb login attempting");
            FB.LogInWithReadPermissions(permissions, result =>
            {
                Debug.Log("Fb login response " + result);
                // The callback gets (false, true, empty) for a cancel, an SDK error or a failed
                // backend request. It gets (false, false, empty) when email was not granted or the
                // backend token does not parse. Only (true, true, empty) means the identity was
                // stored.
                if (result.Cancelled)
                {
                    Debug.Log("Fb login cancelled");
                    callback(false, true, string.Empty);
                    return;
                }
                if (result.Error != null)
                {
                    Debug.Log("Fb login error ");
                    callback(false, true, string.Empty);
                    return;
                }
                // A login without the email permission is rejected before the backend is
                // contacted.
                if (!result.AccessToken.Permissions.ToList().Contains("email"))
                {
                    Debug.Log("no permissions");
                    callback(false, false, string.Empty);
                    return;
                }

                var token = result.AccessToken;

                // The Facebook access token and the application ID go in the query string of a
                // GET; the response body is the token handed to TestAndStoreToken.
                var url = string.Format(URL_LOGIN_FACEBOOK, token.TokenString,
                                        PVSettings.Instance.ApplicationID);
                StartCoroutine(HttpHelpers.GetCo(url, (success, responseCode, data) =>
                {
                    Debug.Log("FB received answer from our backend.");
                    if (success)
                    {
                        Debug.Log("token sent succesfully.");
                        var valid = TestAndStoreToken(NotificationIds.IdentityCreated, data);
                        if (valid)
                        {
                            Debug.Log("token good");
                            callback(true, true, string.Empty);
                        }
                        else
                        {
                            Debug.Log("token bad");
                            callback(false, false, string.Empty);
                        }
                    }
                    else
                    {
                        if (data != null)
                            PVLog.LogError("Error with Facebook auth: " + data);
                        callback(false, true, string.Empty);
                    } // Probable network error
                }));
            });
        }

        /// <summary>
        /// Requests birthday, gender and name from the Graph API and copies whichever are present
        /// into a new profile. Missing fields stay at their defaults, and the callback always
        /// reports success.
        /// </summary>
        public void GetFacebookProfileData(GotProfileData callback)
        {
            FB.API("/me?fields=birthday,gender,name", HttpMethod.GET, result =>
            {
                var profile = new MidaVel.Plugin.SignupWizard_2_0.UserProfile();

                if (result.ResultDictionary.ContainsKey("birthday"))
                {
                    var dob = result.ResultDictionary["birthday"].ToString();
                    //03/16/1987 needs to be 1987-03-16
                    var split = dob.Split('/');
                    // A date that does not split into three slash-separated parts, such as
                    // "03/16", leaves birthday unset.
                    if (split.Length == 3)
                    {
                        dob = split[2] + "-" + split[0] + "-" + split[1];
                        profile.birthday = dob;
                    }
                }

                if (result.ResultDictionary.ContainsKey("gender"))
                {
                    const int male = 1;
                    const int female = 0;
                    const int rNP = 2;
                    int gen = -1;
                    // Gender codes are male 1, female 0 and any other string 2; the -1 start value
                    // is never stored, because every case assigns.
                    switch (result.ResultDictionary["gender"].ToString())
                    {
                        case "male":
                            gen = male;
                            break;
                        case "female":
                            gen = female;
                            break;
                        default:
                            gen = rNP;
                            break;
                    }
                    profile.gender = gen;
                }

                if (result.ResultDictionary.ContainsKey("name"))
                {
                    string name = result.ResultDictionary["name"].ToString();
                    profile.name = name;
                }
                callback(true, profile, string.Empty);
            }, null);
        }

        /// <summary>
        /// Run after a successful token refresh, and only for players with HasPVUser.
        /// TermsNeedUpdate is dispatched with the merged consent array only when the request
        /// succeeds and some package still needs consent; failures are silent here.
        /// </summary>
        private void CheckTermsOnLogin()
        {
            if(UserToken.HasPVUser)
            {
                DoesAnyTermsNeedConsent((success, neededConsent, permissions) =>
                {
                    if (success && neededConsent)
                    {
                        Notifications.Instance.Dispatch(NotificationIds.TermsNeedUpdate, permissions);
                    }
                });
            }
        }

        /// <summary>
        /// Builds the full consent list: one Consent with zeroed values per configured legal
        /// package, then the server's entries merged in by legal_package_id.
        /// </summary>
        public void DoesAnyTermsNeedConsent(HasTermsBeenUpdatedResult callback)
        {
            var url = string.Format(URL_CONSENT, UserToken.Id);
            StartCoroutine(HttpHelpers.GetCo(url, (s, r, d) =>
            {
                if (!s)
                {
                    PVLog.LogError("Error retrieving consent data " + r);
                    callback(s, false, null);
                }
                else
                {
                    var defaultConsents = PVSettings.LegalPackageIDs.Select(id => new Consent(PVSettings.Instance.ApplicationID, id, 0, 0)).ToArray();
                    var backendConsentData = JsonMapper.ToObject<Consent[]>(d);
                    var consents = new List<Consent>(defaultConsents);

                    // A matching entry copies the server's state into the default through
                    // SetConsent, and a server package not configured locally is appended. For
                    // example, configured {A, B} and server {A, C} give A with the server state, B
                    // with zero defaults, and C as the server sent it.
                    foreach (var backendConsent in backendConsentData)
                    {
                        var c = consents.FirstOrDefault(o => o.legal_package_id == backendConsent.legal_package_id);
                        if (c == null)
                        {
                            consents.Add(backendConsent);
                        }
                        else
                        {
                            c.SetConsent(backendConsent);
                        }
                    }

                    // Consent is needed if any entry, including untouched defaults, fails
                    // IsAllAccepted; a failed request gives the callback false, false and a null
                    // array.
                    callback(s, consents.Any(o => !o.IsAllAccepted()), consents.ToArray());
                }
            }));
        }

        public void GiveConsent(Consent permission, Action<bool> callback)
        {
            // Sends one package's consent by PUT to the same consent URL; the callback may be
            // null, and a failure logs the request body rather than the response.
            var url = string.Format(URL_CONSENT, UserToken.Id);
            var data = JsonMapper.ToJson(permission);
            StartCoroutine(HttpHelpers.PutCo(url, data, (success, r, d) =>
            {
                if (!success)
                    PVLog.LogError("Give Consent Failed. " + r + " " + data);
                if (callback != null)
                    callback(success);
            }));

        }

        /// <summary>
        /// This is used during the recover password stuff, it sends {"password": "whatever"} to the api and that's it
        /// </summary>
        public void RecoverPasswordSetnewPassword(string email, string password, Action<bool> callback)
        {
            // Needs UserToken, which VerifyRecoverPasswordCode sets on success, so the new
            // password goes to the account that confirmed the recovery code.
            var url = string.Format(URL_USERS, UserToken.Id);
            StartCoroutine(SubmitNewPasswordCo(password, url, callback));
        }

        /// <summary>
        /// Sends only the password field by PUT to the user resource and reports the success flag.
        /// </summary>
        IEnumerator SubmitNewPasswordCo(string password, string url, Action<bool> callback)
        {
            bool success = false;
            yield return StartCoroutine(HttpHelpers.PutCo(url, JsonMapper.ToJson(new { password }), (s,r,d) =>
            {
                HttpHelpers.LogResponseError("Update Password", s, r, d);
                success = s;
            }));
            callback.Invoke(success);
        }
    }
}
