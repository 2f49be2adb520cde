using System;
using MidaVel.Plugin.LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Specific implementation of a <see cref="IDalmeniaBackend"/> that debugs a local setup of users and profiles.
/// </summary>
public class DalmeniaDebugBackend : MonoBehaviour, IDalmeniaBackend
{
    /// <summary>
    /// hasUser is not read; the answer is always found with status 200, and the userData from the
    /// inspector is handed back.
    /// </summary>
    public bool hasUser;
    public MidaVel.Plugin.SignupWizard_2_0.UserProfile userData;
    
    public void GetDalmeniaUser(Action<bool, MidaVel.Plugin.SignupWizard_2_0.UserProfile> callback)
    {
        callback(true, userData);
    }

    public void HasDalmeniaUser(string mail, Action<bool, long> callback)
    {
        callback(true, 200);
    }
    
}
