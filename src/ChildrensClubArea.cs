/*
 * Checks whether the player's email is subscribed to the Melririx children's club. It opens the
 * barcode popup when it is, or the enter-email popup when it is not. The email comes either from
 * storage under MELRIRIX_CHILDRENS_CLUB_EMAIL_KEY or from the signup web page, where injected
 * script hands it back as a UniWebView message. MelririxChildrensClubHelper posts the email with a
 * signed token to the check URL and reports the answer through the two callbacks; a subscribed
 * answer stores the lowercased email for later checks.
 */
using RalneLia.ApplicationFlow.States;
using I2.Loc;
using MidaVel.PopupMediator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using UnityEngine.Networking;
using UnityEngine.UI;
using Notifications = MidaVel.Plugin.Backend.Notifications;

public class ChildrensClubArea : ParentArea
{
    public const string MELRIRIX_CHILDRENS_CLUB_EMAIL_KEY = "ChildrensClub.Email";
    public const string MELRIRIX_CHILDRENS_CLUB_SIGNUP_URL = "https://www.retailer.example/kids-club/signup";
    public const string MELRIRIX_CHILDRENS_CLUB_EMAIL_CHECK_URL = "https://api.retailer.example/v2/newsletters/is-subscribed/kidsclub";

    [SerializeField] private Button offerImageButton;

    void OnEnable()
    {
        Notifications.Instance.Register("UniWebView.MessageReceived", OnWebViewMessageReceived);
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("UniWebView.MessageReceived", OnWebViewMessageReceived);
    }

    /// <summary>
    /// The path and the "email" argument come from the script injected in
    /// OpenMelririxChildrensClubSignup.
    /// </summary>
    private void OnWebViewMessageReceived(object payload)
    {
        var webViewMessage = (UniWebViewMessage) payload;
        Debug.Log($"Received WebViewMessage: {webViewMessage}\nPath: {webViewMessage.Path}\nAmtArgs: {webViewMessage.Args.Count}");

        if (webViewMessage.Path.Equals("melririx_childrensClub_email"))
        {
            var email = webViewMessage.Args["email"];
            Debug.Log("email is " + email);
            SaveEmail(email);
            // The email is saved as soon as the page reports it. Closing the popups and starting
            // the check wait for the next page load plus half a second.
            Notifications.RegisterOneShot("UniWebView.NewPageLoaded", o =>
            {
                CoroutineRunner.ExecuteAfter(() =>
                {
                    PopupMediator.ClosePopup("WebViewPopup");
                    PopupMediator.ClosePopup("ChildrenClubSignupEnterEmail");
                    PopupMediator.ClosePopup("ChildrensClubPreSignupPopup");
                    DoMelririxCheck(email, OnEmailSubscribed, OnEmailNotSubscribed);
                }, 0.5f);
            });
        }
    }

    private void OnEmailSubscribed()
    {
        OpenBarcode();
    }

    private void OnEmailNotSubscribed()
    {
        PopupUtility.OpenPopup("ChildrenClubSignupEnterEmail", null);
    }

    //add to button event in unity inspector
    public void WeeklyOfferClicked()
    {
        var json = PVStorage.GetString(MELRIRIX_CHILDRENS_CLUB_EMAIL_KEY, string.Empty);
        // A stored email is checked directly. It may be one saved straight from the web page or
        // one already lowercased by an earlier successful check.
        if (!string.IsNullOrEmpty(json))
        {
            DoMelririxCheck(json, OnEmailSubscribed, OnEmailNotSubscribed);
        }
        else
        {
            string email = "WOW THE MIDAVEL EMAIL!";
            if (!string.IsNullOrEmpty(email))
            {
                DoMelririxCheck(email, OnEmailSubscribed, OnEmailNotSubscribed);
            }
            else
            {
                OnEmailNotSubscribed();
            }
        }
    }

    public static void OpenMelririxChildrensClubSignup()
    {
        PopupUtility.OpenPopup("WebViewPopup", new WebViewPopupVO()
        {
            Url = MELRIRIX_CHILDRENS_CLUB_SIGNUP_URL,
            JavascriptToInject = "document.addEventListener('submit', e => {\r\n if (e.target.id === 'gigya-subscribe-with-email-form') {\r\n   const field = e.target.elements['profile.email'];\r\n   field\r\n     && field.value\r\n     && !field.classList.contains('gigya-error')\r\n     && (location.href = `uniwebview://melririx_childrensClub_email?email=${field.value}`);\r\n }\r\n}, true);"
        });
    }

    public static void OpenBarcode()
    {
        PopupUtility.OpenPopup("BarcodePopup", null);
    }

    private static void SaveEmail(string email)
    {
        PVStorage.SetString(MELRIRIX_CHILDRENS_CLUB_EMAIL_KEY, email);
    }

    public static void DoMelririxCheck(string email, Action subscribedCallback, Action notSubscribedCallback)
    {
        // Lowercased once here, so the request and the copy saved on success use the same form.
        email = email.ToLower();
        MelririxChildrensClubHelper.CheckEmailExists(email, () =>
        {
            subscribedCallback();
            SaveEmail(email);
        }, notSubscribedCallback);
    }
}

public static class MelririxChildrensClubHelper
{
    private const string EMAIL_CHECK_PATH = "/v2/newsletters/is-subscribed/kidsclub";

    public static void CheckEmailExists(string email, Action subscribedCallback, Action notSubscribedCallback)
    {
        // The anonymous object serializes to a JSON body with a single email field.
        var request = new { email };
        var jsonBody = JsonMapper.ToJson(request);
        Singleton<CoroutineRunner>.Instance.StartCoroutine(PostEmailCheck(
            ChildrensClubArea.MELRIRIX_CHILDRENS_CLUB_EMAIL_CHECK_URL, jsonBody, subscribedCallback, notSubscribedCallback));
    }

    private static IEnumerator PostEmailCheck(string url, string json, Action subscribedCallback, Action notSubscribedCallback)
    {
        var TEST_TOKEN = GenerateToken(json);

        byte[] body = Encoding.UTF8.GetBytes(json);

        // Put is used to attach the raw body; changing the method afterwards sends it as a POST.
        UnityWebRequest www = UnityWebRequest.Put(url, body);
        // The timeout is in seconds; a request that times out counts as a failure below.
        www.timeout = 5;
        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        www.SetRequestHeader("Authorization", "jwt " + TEST_TOKEN);
        yield return www.SendWebRequest();

        // Only a response with no network error and status 200 is a success. Any other status,
        // including other 2xx codes, goes to the error branch.
        var success = !(www.isNetworkError || www.responseCode != (int)HttpStatusCode.OK);
        var data = www.downloadHandler.data != null ? Encoding.UTF8.GetString(www.downloadHandler.data) : string.Empty;

        if (success)
        {
            // The body must be JSON with a boolean isSubscribed field.
            var isSubscribed = (bool)JsonMapper.ToObject(data)["isSubscribed"];

            if (isSubscribed)
            {
                subscribedCallback.Invoke();
            }
            else
            {
                notSubscribedCallback.Invoke();
            }
        }
        else
        {
            var message = "Noget gik galt. Tjek eventuelt din internetforbindelse og prøv igen om lidt.";
            // With a body, the status comes from its statusCode field; with no body, from the HTTP
            // response code. Only 429 changes the message shown.
            var statusCode = string.IsNullOrEmpty(data) ? (int)www.responseCode : (int)JsonMapper.ToObject(data)["statusCode"];
            if (statusCode == 429)
            {
                message = "Du har åbnet stregkoden for ofte på kort tid. Vent venligst lidt, og prøv igen.";
            }
            DradetoMessagePopup.ShowMessagePopup(message, null, null);

            Debug.LogError("FAILURE! " + data);
        }
    }

    /// <summary>
    /// Builds an HS256 JSON Web Token. The Base64 header and payload are joined by a dot, then an
    /// HMAC-SHA256 signature of that string under the secret is appended after a second dot.
    /// </summary>
    private static string GenerateToken(string body)
    {
        var key = "YOUR_API_KEY";
        var secret = "YOUR_API_SECRET";
        var method = "POST";
        var enc = new UTF8Encoding();
        byte[] secretByteArray = enc.GetBytes(secret);

        var headerJson = new { alg = "HS256", typ = "JWT" };
        var payloadJson = new
        {
            iat = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds,
            iss = key,
            method = method,
            path = EMAIL_CHECK_PATH
        };

        var jsonHeader = JsonMapper.ToJson(headerJson);
        var jsonPayload = JsonMapper.ToJson(payloadJson);

        var base64Header = Convert.ToBase64String(enc.GetBytes(jsonHeader));
        var base64Payload = Convert.ToBase64String(enc.GetBytes(jsonPayload));
        var firstPart = base64Header + "." + base64Payload;

        using (var hmac = new HMACSHA256(secretByteArray))
        {
            var computedHash = hmac.ComputeHash(enc.GetBytes(firstPart));
            var secondPart = Convert.ToBase64String(computedHash);
            var completeToken = firstPart + "." + secondPart;
            var fixedToken = RemoveIllegalCharacters(completeToken);

            return fixedToken;
        }
    }

    private static string RemoveIllegalCharacters(string str)
    {
        // Turns standard Base64 into the URL-safe form JWT expects: padding is dropped, "+"
        // becomes "-" and "/" becomes "_", so "ab+/c==" becomes "ab-_c". The dots between the
        // token's parts are untouched.
        return str.Replace("=", string.Empty).Replace('+', '-').Replace('/', '_');
    }
}
