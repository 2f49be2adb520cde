/*
 * Fetches a JSON list of vouchers from the URL in PVSettings when the singleton starts and keeps
 * it in the vouchers list. It also offers static helpers that pick the vouchers priced closest to
 * the player's vp and load a header sprite from a URL. RequestVouchers runs the GetVouchers
 * coroutine on this instance and routes the parsed array, or the raw response text, to the given
 * callbacks. The serializable HeaderImage, Detail and VoucherData types mirror the JSON that
 * JsonMapper fills.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;
using MidaVel.Plugin.LitJson;
using MidaVel.Plugin.Backend;

public class VoucherAdService : Singleton<VoucherAdService> 
{
    [SerializeField]
    private List<VoucherData> vouchers;

    public static Sprite image;

    void Start()
    {
        RequestVouchers(OnVoucherRequestSuccess, OnVoucherRequestFailure);
    }

    void OnVoucherRequestSuccess(VoucherData[] requestedVouchers)
    {
        // Replaces the whole list, including any entries set in the inspector.
        vouchers = requestedVouchers.ToList ();
    }

    void OnVoucherRequestFailure(string errorMessage)
    {
        Debug.LogWarning (this + ": Failed to parse voucher data from server.\n" + errorMessage);
    }

    public void RequestVouchers(Action<VoucherData[]> OnSuccess, Action<string> OnFailure)
    {
        StartCoroutine (GetVouchers (PVSettings.VoucherDataURL, OnSuccess, OnFailure));
    }

    /// <summary>
    /// Waits until the request is done, then parses the response; any exception inside the try,
    /// including one thrown by OnSuccess, sends the raw response text to OnFailure.
    /// </summary>
    private static IEnumerator GetVouchers(string url, Action<VoucherData[]> OnSuccess, Action<string> OnFailure)
    {
        WWW www = new WWW(url);
        yield return new WaitUntil (() => www.isDone);
        try
        {
            VoucherData[] listOfVouchers = JsonMapper.ToObject<VoucherData[] > (www.text);
            OnSuccess.Invoke (listOfVouchers);
        }
        catch(Exception e)
        {
            Debug.LogWarning ("Could not parse data from Voucher ad service. " + e.Message + ". Data: " + www.text + "\n" + e.StackTrace);
            OnFailure.Invoke (www.text);
        }
    }

    public static List<VoucherData> GetCloseVouchers(int amountOfVouchers)
    {
        // Sorts by distance from the player's vp: with vp 500 and prices 300, 450 and 900, the
        // distances are 200, 50 and 400, giving the order 450, 300, 900. OrderBy keeps list order
        // for equal distances.
        int vp = BackendAdapter.Instance.GetPlayer().vp;
        List<VoucherData> toReturn = Singleton<VoucherAdService>.Instance.vouchers.OrderBy(x => Mathf.Abs(x.price - vp)).ToList(); 

        // Returns at most amountOfVouchers entries, or all of them when fewer exist; a negative
        // count is rejected by GetRange.
        if (amountOfVouchers <= toReturn.Count)
            return toReturn.GetRange (0, amountOfVouchers);
        else
            return toReturn.GetRange (0, toReturn.Count);
    }

    /// <summary>
    /// Must be run as a coroutine; on success it replaces the shared static image with a sprite
    /// covering the whole texture, pivoted at its bottom-left corner, and on failure it leaves the
    /// previous sprite.
    /// </summary>
    public static IEnumerator GetImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.texture != null)
        {
            image = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        }
    }
}

[Serializable]
public class HeaderImage
{
    public int id { get; set; }
    public string filename { get; set; }
    public string url { get; set; }
    public int size { get; set; }
    public object resolution { get; set; }
    public string created_at { get; set; }
    public string thumbnail_url { get; set; }
}

[Serializable]
public class Detail
{
    public int id { get; set; }
    public string language { get; set; }
    public string title { get; set; }
    public string description { get; set; }
    public string terms_conditions { get; set; }
    public string redeem_text { get; set; }
    public string redeem_link { get; set; }
    public string redeem_link_label { get; set; }
    public string banner { get; set; }
    public string extra_consent { get; set; }
}

/// <summary>
/// Property names must match the JSON keys for JsonMapper to fill them.
/// </summary>
[Serializable]
public struct VoucherData
{
    public int id { get; set; }
    public string name { get; set; }
    public int partner_id { get; set; }
    public object market { get; set; }
    public List<int> vouchershops { get; set; }
    public string status { get; set; }
    public List<object> additional_assets { get; set; }
    public List<HeaderImage> header_images { get; set; }
    public List<object> additional_images { get; set; }
    public int price { get; set; }
    public object regular_price { get; set; }
    public object app_id { get; set; }
    public object app_item_id { get; set; }
    public object amount_app_items { get; set; }
    public string type { get; set; }
    public string vouchercodes_type { get; set; }
    public string category { get; set; }
    public int num_of_winners { get; set; }
    public int limit_per_user { get; set; }
    public int vouchers_limit { get; set; }
    public bool show_left { get; set; }
    public int vouchers_left { get; set; }
    public string start_date { get; set; }
    public string end_date { get; set; }
    public string expiry_date { get; set; }
    public string created_at { get; set; }
    public string timezone { get; set; }
    public string logo_url { get; set; }
    public List<Detail> details { get; set; }
}
