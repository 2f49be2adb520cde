/*
 * Animator state behaviours that tie the signup wizard's animator states to its controllers: each
 * state reports entering and leaving to the state machine controller with the state's short name
 * hash. The controller references are static, so one SetControllers call serves every instance and
 * must come before any state is entered.
 */
using UnityEngine;

public class SignupStepState : StateMachineBehaviour
{
    public MidaVel.Plugin.SignupWizard_2_0.FlowState flowState;
    public int stepPosition;

    protected static MidaVel.Plugin.SignupWizard_2_0.SignupController signupController;
    protected static MidaVel.Plugin.SignupWizard_2_0.StateMachineController stateMachineController;

    internal void SetControllers(MidaVel.Plugin.SignupWizard_2_0.SignupController sc, MidaVel.Plugin.SignupWizard_2_0.StateMachineController smc)
    {
        signupController = sc;
        stateMachineController = smc;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        base.OnStateEnter(animator,stateInfo,layerIndex);
        // Calls the base first, then passes this behaviour and the state's short name hash to the
        // controller.
        stateMachineController.OnEnterFlowStep(this, stateInfo.shortNameHash);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        stateMachineController.OnExitFlowStep(this, stateInfo.shortNameHash);
    }

    internal bool ConditionMet() 
    {
        return true;
    }
}

/// <summary>
/// Hub state that runs the user check on entry; its overrides skip the base, so the state machine
/// controller gets no enter or exit report for this state.
/// </summary>
public class CheckUserHubState : SignupStepState //OnEnterパターン
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        signupController.CheckUserState();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        //Do Nothing
    }
}
