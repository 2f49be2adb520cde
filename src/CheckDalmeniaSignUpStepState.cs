/*
 * Decides which Dalmenia branch the wizard's animator takes when it enters this state, by setting
 * an animator bool. A profile that already has the required data goes straight to
 * DalmeniaDetailsRequested. Otherwise the backend lookup result picks DalmeniaDetailsExists or
 * DalmeniaDetailsRequested.
 */
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using UnityEngine;

public class CheckDalmeniaSignUpStepState : SignupStepState
{
    private static DalmeniaSignUpController _dalmeniaController;

    /// <summary>
    /// The backing field is static, so every instance shares one cached controller. Unity's null
    /// check treats a destroyed controller as null, which starts a fresh scene search.
    /// </summary>
    public static DalmeniaSignUpController dalmeniaController
    {
        get
        {
            if (_dalmeniaController == null)
            {
                _dalmeniaController = GameObject.FindObjectOfType<DalmeniaSignUpController>();
            }

            return _dalmeniaController;
        }
    }
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (signupController.userModel.ActiveUserProfile.HasRequiredUserData())
        {
            animator.SetBool("DalmeniaDetailsRequested",true);
        }
        else
        {
            // The bool is set later, from the callback, so the animator waits in this state until
            // the lookup answers.
            dalmeniaController.CheckForDalmeniaUser(signupController, (hasUser) =>
           {
               if (hasUser)
               {
                   animator.SetBool("DalmeniaDetailsExists", true);
               }
               else
               {
                   animator.SetBool("DalmeniaDetailsRequested", true);
               }
           });
        }
    }
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
