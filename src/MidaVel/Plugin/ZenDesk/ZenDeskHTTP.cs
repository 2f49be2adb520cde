using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace MidaVel.Plugin.ZenDesk
{
	/// <summary>
	/// Sends ticket JSON to the endpoint set by Init; Init must run before Send or the URL stays
	/// empty.
	/// </summary>
	public class ZenDeskHTTP : MonoBehaviour
	{
		
		// The ticket endpoint url.
		private string zenDeskTicketUrl = string.Empty;

		public ZenDeskHTTP() { }

		public void Init(string ZendeskTicketUrl)
		{
			zenDeskTicketUrl = ZendeskTicketUrl;
		}

		// Send to Zendesk
		public void Send(string jsonTicket, string token, ZenDeskController.HTTPCallback callback)
		{
			// Runs on this MonoBehaviour, so the request stops if the object is disabled or
			// destroyed.
			StartCoroutine(SendCo(jsonTicket, token, callback));
		}

		/// <summary>
		/// Get the ZendeskToken based on email
		/// </summary>
		/// <param name="email">Email address of the requester</param>
		/// <returns>The ZendeskToken</returns>
		public string BuildToken(string email)
		{
			byte[] authorBytes = System.Text.Encoding.UTF8.GetBytes(email);
			string authorTag = System.Convert.ToBase64String(authorBytes);
			return authorTag;
		}

		// SendCo
		private IEnumerator SendCo(string ticket, string token, ZenDeskController.HTTPCallback callback)
		{
			yield return HTTPPutCo(zenDeskTicketUrl, ticket, callback, "POST", token);
		}

		/// <summary>
		/// HTTPPutCo: Generic http put
		/// </summary>
		/// <param name="url">Url for the endpoint</param>
		/// <param name="jsonStr">json string to send</param>
		/// <param name="callback">result callback</param>
		/// <param name="method">Get GET PUT DELETE etc.</param>
		/// <param name="token">Autherization token</param>
		private IEnumerator HTTPPutCo(string url, string jsonStr, ZenDeskController.HTTPCallback callback, string method="", string token="")
		{
			byte[] postBody = System.Text.Encoding.UTF8.GetBytes(jsonStr);
			// Put is used for its raw-body upload handler; the method is overridden afterwards.
			UnityWebRequest www = UnityWebRequest.Put(url, postBody);

			if (!string.IsNullOrEmpty(method))
			{
				www.method = method;
			}
			www.SetRequestHeader("Content-Type", "application/json" );
			// An empty token sends the request with no Authorization header.
			if (!string.IsNullOrEmpty(token))
			{
				www.SetRequestHeader("Authorization", "Basic " + token);
			}

			yield return www.SendWebRequest();

			// Only transport failures land here; HTTP error codes are handled below.
			if (www.isNetworkError)
			{
				Debug.LogError("HTTPPostCo error: " + www.error);
				callback(false, www.responseCode, "ERROR: " + www.error);
			}
			else
			{
				// Only 201 Created counts as success; any other status, including 200, reports
				// failure.
				if (www.responseCode == 201)
				{
					// Success!!
					callback(true, www.responseCode, System.Text.Encoding.UTF8.GetString(www.downloadHandler.data));
				}
				else
				{
					callback(false, www.responseCode, "ERROR: HTTP=" + www.responseCode + ". Data: " + System.Text.Encoding.UTF8.GetString(www.downloadHandler.data));
				}
			}

		}


	}
}
