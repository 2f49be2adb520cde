/*
 * Bridges wizard steps and the Dalmenia backend. OnEnable picks up the IDalmeniaBackend on the
 * same GameObject, and the public methods either report a lookup result or set the
 * DalmeniaDetailsRequested state bool to advance the flow.
 */
using System;
using MidaVel.Plugin.SignupWizard_2_0;
using UnityEngine;

/// <summary>
/// Links the wizard to a IDalmeniaBackend component found on the same GameObject.
/// </summary>
public class DalmeniaSignUpController : MonoBehaviour
{
    [SerializeField]
    private IDalmeniaBackend backend;
    [SerializeField] private UserProfile userProfileData;

    private void OnEnable()
    {
        // GetComponent returns a single backend, so whether DalmeniaBackend or
        // DalmeniaDebugBackend serves the calls depends on which one is attached.
        backend = GetComponent<IDalmeniaBackend>();
    }

    public void CheckForDalmeniaUser(SignupController controller, Action<bool> Callback)
    {
        // Only the success flag is forwarded to the caller; the status code in response is
        // dropped.
        backend.HasDalmeniaUser(controller.userModel.GetActiveEmail(), (success, response) =>
        {
            if (success)
            {
                Callback(success);
            }
            else
            {
                Callback(false);
            }
        });
    }

    public void SkipDalmeniaUser(SignupController controller)
    {
        controller.StateController.SetStateBool("DalmeniaDetailsRequested", true);
    }

    public void RetrieveDalmeniaUser(SignupController controller)
    {
        backend.GetDalmeniaUser((success, profile) =>
        {
            try
            {
                if (success)
                {
                    userProfileData = profile;
                    controller.userModel.UpdateProfile(userProfileData);
                }
                else
                {
                    Debug.LogError($"Failed");
                }
            }
            finally
            {
                // Placed in finally so the flow advances after success, after failure, or after an
                // exception thrown from UpdateProfile.
                controller.StateController.SetStateBool("DalmeniaDetailsRequested", true);
            }
        });
    }
}
