using System.Collections;
using System.Text;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Networking;

namespace MidaVel.Plugin
{
	/// <summary>
	/// JSON requests as coroutines. Only HTTP 200 counts as success; on any other status the
	/// response body (or the error text) is handed to the callback. The stored token goes along as
	/// a Bearer header while it is valid, unless useToken is false.
	/// </summary>
	public static class HttpHelpers
	{
		public static IEnumerator GetCo(string url, HttpCallback callback, bool useToken = true)
		{
			return SendCo(UnityWebRequest.Get(url), callback, useToken);
		}

		public static IEnumerator PostCo(string url, string json, HttpCallback callback, bool useToken = true)
		{
			var www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
				new UploadHandlerRaw(Encoding.UTF8.GetBytes(json)));
			return SendCo(www, callback, useToken);
		}

		public static IEnumerator PutCo(string url, string json, HttpCallback callback, bool useToken = true)
		{
			return SendCo(UnityWebRequest.Put(url, Encoding.UTF8.GetBytes(json)), callback, useToken);
		}

		public static void LogResponseError(string what, bool success, long responseCode, string data)
		{
			if (!success)
			{
				PVLog.LogError(what + " failed: " + responseCode + " " + data);
			}
		}

		private static IEnumerator SendCo(UnityWebRequest www, HttpCallback callback, bool useToken)
		{
			www.timeout = PVSettings.NetworkTimeout;
			www.SetRequestHeader("Content-Type", "application/json");
			var token = IdentityBackend.Instance != null ? IdentityBackend.Instance.UserToken : null;
			if (useToken && token != null && token.IsValid())
			{
				www.SetRequestHeader("Authorization", "Bearer " + token);
			}

			yield return www.SendWebRequest();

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
				callback(true, www.responseCode, Encoding.UTF8.GetString(www.downloadHandler.data));
			}
		}
	}
}
