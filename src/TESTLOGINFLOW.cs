/*
 * Test component with handlers that open the pre-login flow popup or open and close the signup
 * popup; it also hides an optional object on Awake.
 */
using MidaVel.PopupMediator;
using UnityEngine;
using MidaVel.GameTemplate;
using static MidaVel.Plugin.SignupWizard_2_0.SignupPopup;

public class TESTLOGINFLOW : MonoBehaviour
{
    public GameObject fo;
   
    void Awake()
    {
        if (fo != null)
        {
            fo.SetActive(false);
        }
    }
   
    public void go()
    {
        PopupUtility.OpenPopup("PreLoginFlowPopup", null);
    }



    public void signup()
    {
        // Signup links from the backend's platform links become the popup's data.
        SignupLinks links = BackendAdapter.Instance.GetPlatformLinks().GetSignupLinks();
        
        SignupPopupVO lol = new SignupPopupVO
        {
            platformLinks = links
        };
        PopupUtility.OpenPopup("SignupPopup", lol);
    }

    public void Open()
    {

       SignupPopupUtility.Create(null, null, null).Open();
        
    }

    

    public void close()
    {
        // The callback passed here only logs a message.
        PopupUtility.ClosePopup(() => { Debug.Log("<------- did close signup"); }, "SignupPopup", null);
    }
}
