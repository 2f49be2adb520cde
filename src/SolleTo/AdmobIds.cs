/*
 * Returns the AdMob ad unit ID for an ad format, or the app ID, from the IdStrings tables for the
 * running platform (Android or iOS).
 */
using System;
using UnityEngine;

namespace SolleTo
{
    public class AdmobIds
    {
        public static String GetAdUnitId(OblaTia.AdFormat format)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return IdStrings.adUnits_adnroid[format];
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return IdStrings.adUnits_ios[format];
            }
            else
            {
                // Any other platform, the editor included, gets this placeholder text instead of
                // an ID.
                return "unexpected platform";
            }
        }

        public static string GetAdmobAppId()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return IdStrings.appId_android;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return IdStrings.appId_ios;
            }
            else
            {
                return "unexpected_platform";
            }
        }
    } 
}
