/*
 * Builds the JSON body for a promo-code request and sends JSON by HTTP PUT, reporting success,
 * status code and response text through a callback. It can also dispatch a delayed "ForceSync"
 * notification. Both work through coroutines on this MonoBehaviour, so it must stay active for
 * them to finish.
 */
using System;
using System.Text;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using JsonMapper = MidaVel.Plugin.LitJson.JsonMapper;

public class PromoCodeBackend : MonoBehaviour
{
	public const int APPLICATION_ID = 5;

	/// <summary>
	/// Every payload carries the fixed APPLICATION_ID of 5.
	/// </summary>
	public string GenerateDataJson(string promoCode)
	{
		var promoCodePayload = new PromoCodeData
		{
			code = promoCode,
			application_id = APPLICATION_ID
		};
		return JsonMapper.ToJson(promoCodePayload).ToString();
	}

	public void ForceSyncDelayed(int delay) => StartCoroutine(ForceSyncDelayedCo(delay));

	public void PutJSON(string url, string JsonStr, Action<bool, long, string> callback)
	{
		StartCoroutine(PUTJsonStr(url, JsonStr, callback));
	}

	private System.Collections.IEnumerator ForceSyncDelayedCo(int delay)
	{
		yield return new WaitForSeconds(delay);
		Notifications.Instance.Dispatch("ForceSync", true);
	}

	private System.Collections.IEnumerator PUTJsonStr(string url, string jsonStr, Action<bool, long, string> callback)
	{
		var postBody = Encoding.UTF8.GetBytes(jsonStr);

		var www = UnityWebRequest.Put(url, postBody);

		www.timeout = PVSettings.NetworkTimeout;
		www.SetRequestHeader("Content-Type", "application/json");
		// The Bearer header is added only when the user token is valid; otherwise the request goes
		// without it.
		if (IdentityBackend.Instance.UserToken.IsValid())
		{
			www.SetRequestHeader("Authorization", "Bearer " + IdentityBackend.Instance.UserToken);
		}

		yield return www.SendWebRequest();
        // If the request has not finished, the coroutine ends and the callback never runs.
        if (www.isDone == false) yield break;

        if (www.isNetworkError)
        {
            callback(false, www.responseCode, "ERROR: " + www.error);
        }
        else if (www.responseCode != 200)
        {
            var errorOrResult = "ERROR: HTTP=" + www.responseCode;
            if (www.downloadedBytes > 0)
            {
                errorOrResult = Encoding.UTF8.GetString(www.downloadHandler.data);
            }
            callback(false, www.responseCode, errorOrResult);
        }
        else
        {
            var enc = Encoding.UTF8.GetString(www.downloadHandler.data);
            callback(true, www.responseCode, enc);
        }
    }
}

public class PromoCodeData
{
	public string code;
    public int application_id;
}
