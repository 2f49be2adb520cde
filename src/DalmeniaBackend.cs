/*
 * Talks to the Dalmenia service over HTTP for the signup controller. Each public method starts a
 * coroutine on this MonoBehaviour, and the HttpHelpers handler in that coroutine turns the status
 * code into the result passed to the caller's callback. Only status 200 counts as success in
 * either request.
 */
using System;
using System.Collections;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using UnityEngine;

/// <summary>
/// Specific implementation of a <see cref="IDalmeniaBackend"/> that uses the mainframe to check users and
/// retrieve profiles.
/// </summary>
public class DalmeniaBackend : MonoBehaviour, IDalmeniaBackend
{
    public const string URL_DALMENIA_CHECK = "https://dalmenia-sender.example/email/check";
    public const string URL_DALMENIA_RETRIEVE = "https://dalmenia-sender.example/user/info";

    public void GetDalmeniaUser(Action<bool, MidaVel.Plugin.SignupWizard_2_0.UserProfile> callback)
    {
        StartCoroutine(GetDalmeniaUserCO(callback));
    }

    private IEnumerator GetDalmeniaUserCO(Action<bool, MidaVel.Plugin.SignupWizard_2_0.UserProfile> callback)
    {
        yield return HttpHelpers.GetCo(URL_DALMENIA_RETRIEVE,
            (success, response, message) =>
            {
                if (response == 200) // OK
                {
                    var profile = JsonMapper.ToObject<MidaVel.Plugin.SignupWizard_2_0.UserProfile>(message);
                    profile.birthday = MidaVel.Plugin.SignupWizard_2_0.UserProfile.SanitizeBirthday(profile.birthday);
                    callback(true, profile);
                }
                else
                {
                    // Any status other than 200 gives (false, null), so callers must not use the
                    // profile when the flag is false.
                    callback(false, null);
                }
            });
    }

    public void HasDalmeniaUser(string mail, Action<bool, long> callback)
    {
        // The address is wrapped in Contact<string>, so the PUT body is a JSON object rather than
        // a bare string.
        var content = new Contact<string>(mail);
        var jsonstr = JsonMapper.ToJson(content);
        
        StartCoroutine(CheckDalmeniaUserCO(jsonstr, callback));
    }
    
    private IEnumerator CheckDalmeniaUserCO(string jsonStr, Action<bool, long> callback)
    {
        yield return HttpHelpers.PutCo(URL_DALMENIA_CHECK, jsonStr, (success, rc, data) =>
        {
            // The HttpHelpers success flag is not consulted, and the result is rc == 200 alone.
            // The raw status code is passed through as the long, e.g. a 404 arrives as (false,
            // 404).
            if (rc == 200) // OK
            {
                callback(true, rc);
            }
            else
            {
                callback(false, rc);
            }
        });
    }
}
