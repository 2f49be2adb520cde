/*
 * Wraps Facebook Graph calls made through FB.API: looking up the signed-in user or one user by id,
 * listing friends, and reading and deleting app requests. Names and downloaded profile sprites are
 * cached in the static People and Pictures dictionaries, keyed by Facebook user id. Pictures are
 * fetched with UnityWebRequest in a coroutine hosted on IdentityBackend.Instance and then turned
 * into sprites. Concurrent lookups of one user are merged in onLoadedFBUserDict, so one Graph
 * request serves every waiting callback. Progress is announced through Notifications.Instance,
 * with the user id as payload.
 */
using Facebook.Unity;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class FBHelper
{
	/// <summary>
	/// Notification names dispatched by this class; the payload is always the Facebook user id.
	/// </summary>
	public class NotificationIds
	{
		public const string GotFacebookData = "GotFacebookData";
		public const string GotFacebookPictureData = "GotFacebookPictureData";
	}

	public static readonly List<string> ReadPermissions = new List<string>{"public_profile", "email", "user_friends" };
	public static readonly List<string> PublishPermissions = new List<string> { "publish_actions" };

	/// <summary>
	/// Filled by the person and friend-list callbacks; an id already present is never overwritten,
	/// so the first data fetched for a user stays until ClearData.
	/// </summary>
	public static Dictionary<string, FBFriendData> People = new Dictionary<string, FBFriendData>();
    /// <summary>
    /// Sprites keyed by user id; a failed download adds nothing, so that id is requested again on
    /// the next friend-list fetch.
    /// </summary>
    public static Dictionary<string, Sprite> Pictures = new Dictionary<string, Sprite>();

	/// <summary>
	/// Used both in the Graph picture.width/height query and as the initial texture size, which
	/// LoadImage replaces with the decoded image size.
	/// </summary>
	private const int profilePicWidth = 128;
	private const int profilePicHeight = 128;

	/// <summary>
	/// Callbacks waiting on a user lookup, one multicast delegate per id; an entry exists from the
	/// first GetFBFriend call until its picture callback runs.
	/// </summary>
	static Dictionary<string, Action> onLoadedFBUserDict = new Dictionary<string, Action>();

    private const bool _verbose = false;
    /// <summary>
    /// Backed by a constant false, so every log guarded by it stays off.
    /// </summary>
    private static bool Verbose
    {
        get { return _verbose; }
    }

    #region APP REQUESTS

    /// <summary>
    /// Delete a request from facebook
    /// </summary>
    /// <param name="requestId"></param>
    /// <param name="callback"></param>
    public static void DeleteRequest(string requestId, System.Action<bool> callback)
    {
        if (Verbose)
        {
            Debug.Log("[FBHelper] DeleteAppRequest - requestId: " + requestId);
        }

        // The Graph path for the DELETE is the request id itself.
        string apiQuery = requestId;
        FB.API(apiQuery, HttpMethod.DELETE, delegate (IGraphResult result)
        {
            if (Verbose)
            {
                Debug.Log("[FBHelper] DeleteAppRequest callback - result: " + result.RawResult);
            }

            // Success needs a non-empty raw response, no error text and no cancellation.
            bool success = !string.IsNullOrEmpty(result.RawResult) && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            callback(success);
        });
    }

    #endregion // APP REQUESTS

    #region GET PEOPLE

    /// <summary>
    /// Example: two calls for id "42" before the response arrives; the first registers its callback
    /// and sends the query, the second only appends to that delegate, and both run once when the
    /// picture callback fires.
    /// </summary>
    public static void GetFBFriend (string userId, Action callback)
	{
		if (Verbose)
		{
            Debug.Log ("[FBHelper] GetFriend userId: " + userId);
		}

		// Check if we are already loading the friend
		if (onLoadedFBUserDict.ContainsKey(userId))
		{
            //if the value has already been set then we are waiting for that to finish
            //in order to add the following call back as well, otherwise 'register' the image and start job.
            onLoadedFBUserDict[userId] += callback;
		}
		else
		{
			// Only this first caller for an id sends the Graph request.
			onLoadedFBUserDict.Add(userId, callback);

            string apiQuery = "/" + userId +
            "?fields=id,first_name,picture.width(" + profilePicWidth + ").height(" + profilePicHeight + ")" +
            "&limit=100"; // The number of results to return
            FB.API(apiQuery, HttpMethod.GET, OnGetPersonData);
        }
	}

	/// <summary>
	/// Shared response handler for GetFBFriend and GetSelf: it stores the person, dispatches
	/// GotFacebookData, then starts the picture download that releases any waiting callbacks.
	/// </summary>
	static private void OnGetPersonData (IGraphResult result)
	{
        // CHECK RESULT
        if (!string.IsNullOrEmpty (result.Error))
		{
			Debug.LogError ("[FBHelper] GetFriendsCallback - error: " + result.Error);
		}
        else
        {
            #region PARSE RESULTS

            // The response must carry "id" and "picture" → "data" → "url"; a missing key throws
            // KeyNotFoundException.
            Dictionary<string, object> resDict = result.ResultDictionary as Dictionary<string,object>;
            string id = resDict["id"] as string;

            if (Verbose)
            {
                Debug.Log("[FBHelper] GetFriend callback, userId: " + id + ", result: " + result.RawResult);
            }

            if (!People.ContainsKey(id))
            {
                People.Add(id, CreateFriendData(resDict));
            }

            string url = ((resDict["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"].ToString();
            GetProfilePicture(url, id, (fbId, sprite) => 
            {
                if (Verbose)
                {
                    Debug.Log("[FBHelper] GetFriend got profile picture!, userId: " + id + ", id: " + id + ", fbId: " + fbId);
                }

                // CHECK PICTURE
                if (sprite)
                {
                    if (!Pictures.ContainsKey(fbId))
                    {
                        Pictures.Add(fbId, sprite);
                    }
                }
                // The entry is removed before the delegate runs, so a callback that calls
                // GetFBFriend for the same id starts a fresh request instead of adding to the
                // delegate being invoked.
                if (onLoadedFBUserDict.ContainsKey(id))
                {
                    Action pending = onLoadedFBUserDict[id];
                    onLoadedFBUserDict.Remove(id);
                    pending.Invoke();
                }
            });

            // Dispatched right after parsing, before the picture arrives, so listeners can find
            // the People entry while Pictures may still lack one.
            Notifications.Instance.Dispatch(NotificationIds.GotFacebookData, id);

            #endregion // PARSE DATA
        }
    }

    /// <summary>
    /// Returns at once without calling the callback when no user is logged in. With limit=100, a
    /// single page of at most 100 friends is read.
    /// </summary>
    static public void GetFBFriends (Action<WebCallResponse> callback = null)
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}

		if (Verbose)
		{
			Debug.Log ("[FBHelper] GetSocialFBFriends");
		}
            
        string apiQuery = "/me/friends" +
            "?fields=id,first_name,picture.width(" + profilePicWidth + ").height(" + profilePicHeight + ")" +
            "&limit=100"; // The number of results to return
        FB.API(apiQuery, HttpMethod.GET, delegate (IGraphResult result)
        {
            if (Verbose)
            {
                Debug.Log("[FBHelper] GetSocialFBFriends callback - result: " + result.RawResult);
            }

            if (result.Error != null)
            {
                Debug.LogError("[FBHelper] GetSocialFBFriends CALLBACK - error: " + result.Error);
                if (callback != null)
                {
                    callback(WebCallResponse.Failed);
                }
            }
            else
            {
                object dataObj;
                if (result.ResultDictionary.TryGetValue("data", out dataObj))
                {
                    var dataList = (List<object>)dataObj;
                    foreach (object resultObj in dataList)
                    {
                        Dictionary<string, object> resDict = resultObj as Dictionary<string, object>;
                        string id = resDict["id"] as string;

                        if (!People.ContainsKey(id))
                        {
                            People.Add(id, CreateFriendData(resDict));
                        }
                        // Pictures are requested only for ids with no cached sprite and no lookup
                        // already pending through GetFBFriend.
                        if (!Pictures.ContainsKey(id))
                        {
                            if (!onLoadedFBUserDict.ContainsKey(id))
                            {
                                string url = ((resDict["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"].ToString();
                                GetProfilePicture(url, id, (fbId, sprite) =>
                                {
                                    if (Verbose)
                                    {
                                        Debug.Log("[FBHelper] GetSocialFBFriends GetProfilePicture CALLBACK - fbid: " + fbId + ", sprite: " + sprite);
                                    }

                                    if (sprite)
                                    {
                                        if (!Pictures.ContainsKey(fbId))
                                        {
                                            Pictures.Add(id, sprite);
                                        }
                                        if (onLoadedFBUserDict.ContainsKey(fbId))
                                        {
                                            onLoadedFBUserDict[fbId].Invoke();
                                        }
                                    }
                                });
                            }
                        }
                    }
                }

                // Success is reported once the list has been parsed, before any picture download
                // finishes.
                if (callback != null)
                {
                    callback(WebCallResponse.Success);
                }
            }
        });
	}

    /// <summary>
    /// FBHelper is not a MonoBehaviour, so the download coroutine runs on the IdentityBackend
    /// instance.
    /// </summary>
    private static void GetProfilePicture(string url, string id, Action<string, Sprite> callback)
    {        
        IdentityBackend.Instance.StartCoroutine(GetPicture(url, id, callback));
    }

    /// <summary>
    /// Waits for the download, decodes the bytes into a texture, and hands the callback either a
    /// sprite or, when the request reports an error, null. GotFacebookPictureData is dispatched in
    /// both cases.
    /// </summary>
    static IEnumerator GetPicture(string url, string id, Action<string, Sprite> callback)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        Debug.Log("Got image for player : " + url);

        byte[] bytes = www.downloadHandler.data;
        Texture2D tex = new Texture2D(profilePicWidth, profilePicHeight, TextureFormat.ARGB32, false);
        tex.LoadImage(bytes);
        // In the editor, the raw bytes are also saved as <id>.jpg under persistentDataPath.
        if (Application.isEditor)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, id + ".jpg"), bytes);
        }

        if (!string.IsNullOrEmpty(www.error))
        {
			Debug.LogError ("Error getting picture from FB: " + www.error);
			callback (id, null);
		}
        else
        {
            callback(id, CreateProfileSprite(tex));
        }

        Notifications.Instance.Dispatch(NotificationIds.GotFacebookPictureData, id);
    }

    /// <summary>
    /// Uses the same fields as a friend lookup but registers no callback, so OnGetPersonData finds
    /// no pending entry for this id unless GetFBFriend was also called with it.
    /// </summary>
    public static void GetSelf()
	{
		if (Verbose)
		{
			Debug.Log ("[FBHelper] GetSelf");
		}

        string apiQuery = "/me" +
            "?fields=id,first_name," +
                "picture.width(" + profilePicWidth + ").height(" + profilePicHeight + ")";
        FB.API(apiQuery, HttpMethod.GET, OnGetPersonData);
	}

	#endregion // GET PEOPLE 

	#region APP REQUESTS

	private static void GetAppRequest (string requestID)
	{
	}

    /// <summary>
    /// Reads the user's app requests, turns them into AppRequestModel entries, passes them through
    /// DeleteDuplicateAppRequests and gives the result to the callback; on a Graph error the
    /// callback gets null.
    /// </summary>
    public static void GetUserAppRequests(Action<IList<AppRequestModel>> callback)
    {
        if (Verbose)
        {
            Debug.Log("[FBHelper] GetUserAppRequests");
        }

        string apiQuery = "me/apprequests";
        FB.API(apiQuery, HttpMethod.GET, delegate (IGraphResult result)
        {
            if (Verbose)
            {
                Debug.Log("[FBHelper] GetUserAppRequests callback - result: " + result.RawResult);
            }

            // CHECK RESULT
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError("[FBHelper] GetUserAppRequests - error: " + result.Error);
                callback(null);
            }
            else
            {
                object dataObj;
                if (result.ResultDictionary.TryGetValue("data", out dataObj))
                {
                    var appReqList = (List<object>)dataObj;
                    List<AppRequestModel> appModelList = GetAppRequestModelList(appReqList);
                    //delete all duplicate app requests
                    appModelList = DeleteDuplicateAppRequests(appModelList);
                    callback(appModelList);
                }
            }
        });
    }

    private static List<AppRequestModel> DeleteDuplicateAppRequests(List<AppRequestModel> reqList)
    {
        if (Verbose)
        {
            Debug.Log("[FBHelper] DeleteDuplicateAppRequests - modelList:\n" + string.Join("\n", reqList.Select(r => r.ToString()).ToArray()));
        }

        // Sorting by type, hub index and sender puts matching requests next to each other, oldest
        // first within each group.
        List<AppRequestModel> sortedList = reqList.OrderBy(x => x.type)
                                                .ThenBy(x => x.unlockHubIdx)
                                                .ThenBy(x => x.senderId)
                                                .ThenBy(x => DateTime.Parse(x.date)).ToList();
        if (Verbose)
        {
            Debug.Log("[FBHelper] DeleteDuplicateAppRequests - SORTED modelList:\n" + string.Join("\n", sortedList.Select(r => r.ToString()).ToArray()));
        }

        List<AppRequestModel> cleanedList = new List<AppRequestModel>();
        foreach (var appReqModel in sortedList)
        {
            bool duplicateAlreadyFound = false;

            if (!duplicateAlreadyFound)
            {
                cleanedList.Add(appReqModel);
            }
        }

        //delete non cleaned up list
        foreach (var appReqModel in reqList)
        {
            // List.Contains uses reference equality here, because AppRequestModel does not
            // override Equals; the Facebook deletion result is ignored.
            if (!cleanedList.Contains(appReqModel))
            {
                DeleteRequest(appReqModel.reqId, success =>
                {
                    //do nothing
                });
            }
        }

        // The returned list is ordered newest first; DateTime.Parse throws FormatException on a
        // created_time it cannot read.
        cleanedList = cleanedList.OrderByDescending(x => DateTime.Parse(x.date)).ToList();
        if (Verbose)
        {
            Debug.Log("[FBHelper] DeleteDuplicateAppRequests - CLEANED ModelList:\n" + string.Join("\n", cleanedList.Select(c => c.ToString()).ToArray()));
        }

        return cleanedList;
    }

    /// <summary>
    /// The sprite covers the whole texture and is pivoted at its centre (0.5, 0.5).
    /// </summary>
    private static Sprite CreateProfileSprite(Texture tex)
    {
        Sprite sprite = Sprite.Create((Texture2D)tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.one * 0.5f);
        return sprite;
    }

    /// <summary>
    /// Copies only id and first_name; a response without first_name throws KeyNotFoundException.
    /// </summary>
    static FBFriendData CreateFriendData(Dictionary<string, object> friendDict)
	{
		return new FBFriendData 
		{
			first_name = friendDict["first_name"] as string,
			id = friendDict["id"] as string,
		};
	}

    /// <summary>
    /// Builds one model per Graph entry and skips entries without "data". Example: data
    /// "RequestUnlock 3" with id "111_222" gives reqId "111", type RequestUnlock and unlockHubIdx
    /// 3.
    /// </summary>
    private static List<AppRequestModel> GetAppRequestModelList(List<object> appReqList)
    {
        List<AppRequestModel> appReqModelList = new List<AppRequestModel>();

        foreach (Dictionary<string, object> resDict in appReqList)
        {
            if (!resDict.ContainsKey("data"))
            {
                Debug.LogError("Missing \"data\" from app req dict");
                continue;
            }

            string appReqStr = resDict["data"] as string;
            string date = resDict["created_time"] as string;
            //appid is in there, but "split" so need to show first part
            string reqId = resDict["id"] as string;
            reqId = reqId.Split("_".ToCharArray())[0];
            //this only supports one from at the moment, which is fine...
            Dictionary<string, object> sender = resDict["from"] as Dictionary<string, object>;
            string senderId = sender["id"] as string;
            //id, type and unlockHub comes together
            string unlockHubIndex = "-1";
            var type = GetAppRequestTypeFromString(appReqStr);
            if (type == AppRequestType.RequestUnlock || type == AppRequestType.SendUnlock)
            {
                string[] appReqSplitt = appReqStr.Split(" ".ToCharArray());
                if (appReqSplitt.Length > 1)
                {
                    // Int32.Parse throws when the second token is not an integer, which aborts the
                    // whole list.
                    unlockHubIndex = appReqStr.Split(" ".ToCharArray())[1];
                }
            }
            AppRequestModel appReqModel = new AppRequestModel
            {
                reqId = reqId,
                senderId = senderId,
                date = date,
                type = type,
                unlockHubIdx = Int32.Parse(unlockHubIndex)
            };

            appReqModelList.Add(appReqModel);
        }

        return appReqModelList;
    }
    #endregion // APP REQUESTS

    /// <summary>
    /// Matches the first space-separated token exactly and case-sensitively against each enum name;
    /// "SendUnlock 2" yields SendUnlock, and an unknown word yields None.
    /// </summary>
    private static AppRequestType GetAppRequestTypeFromString(string appReqStr)
    {
        string typeStr = appReqStr.Split(" ".ToCharArray()[0])[0];
        for (int i = 0; i < Enum.GetValues(typeof(AppRequestType)).Length; i++)
        {
            AppRequestType type = ((AppRequestType[])Enum.GetValues(typeof(AppRequestType)))[i];
            if (typeStr.Equals(type.ToString()))
            {
                return type;
            }
        }
        return AppRequestType.None;
    }

    /// <summary>
    /// Empties both caches but leaves pending lookups in onLoadedFBUserDict untouched.
    /// </summary>
    public static void ClearData ()
	{
		Pictures.Clear ();
		People.Clear ();
	}
}

[Serializable]
public class FBFriendData
{
	public string id;
    public string first_name;
}

/// <summary>
/// date holds the raw created_time string and is parsed only when lists are sorted.
/// </summary>
[Serializable]
public class AppRequestModel
{
    public string reqId;
    public AppRequestType type;
    public string senderId;
    public string date;
    public int unlockHubIdx;

    public override string ToString()
    {
        return "[AppRequestModel - reqId: " + reqId + ", type: " + type + ", senderId: " + senderId + ", date: " + date + ", unlockHubIdx: " + unlockHubIdx + "]";
    }
}
