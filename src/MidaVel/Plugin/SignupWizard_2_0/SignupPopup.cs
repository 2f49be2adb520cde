/*
 * Unity popup that hosts the sign-up wizard. Awake loads an optional SignupFlowDataModel asset
 * (extra panels, Animator controller, Facebook permissions, language source), builds the
 * SignupController and indexes the step panels by FlowState. Show resets the UI and controller,
 * sets the target frame rate to 60 and points the still-disabled Animator at the start state or
 * trigger; OnShowComplete enables it, so states start reporting only after the popup is visible.
 * Each reported state swaps panels with animations and updates the progress bar and back button.
 * FlowState.Exit closes the popup, and OnHideComplete restores the frame rate and hands the final
 * authentication method to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using MidaVel.Interface;
using JalveRa.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Notifications = MidaVel.Plugin.Backend.Notifications;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    /// <summary>
    /// Awake fetches the two setup components with GetComponent to build the in/out and input-field
    /// animation controllers.
    /// </summary>
    [RequireComponent(typeof(AnimationController), typeof(InOutContentAnimationSetup),typeof(InputFieldAnimationSetup))]
    public class SignupPopup : Popup
    {
        /// <summary>
        /// View object for Show: a start state name takes precedence over a start trigger, the
        /// email is preset only if valid, and OnClosed receives the final authentication method.
        /// </summary>
        public class SignupPopupVO
        {
            public SignupLinks platformLinks;
            public string startStateName;
            public string startTrigger;
            public string email;
            public Action<AuthenticationMethod> OnClosed;
        }

        /// <summary>
        /// Set in the inspector and extended in Awake with any custom steps from the data asset;
        /// only entries whose FlowState is not NONE end up in panels.
        /// </summary>
        [SerializeField] UI_SignupStep[] cachedPanels;
        [SerializeField] SignupFlowDataModel signupData;
        [SerializeField] public Animator stateMachine;
        [SerializeField] PopupButton backButton;
        [SerializeField] PopupButton closeButton;
        [SerializeField] Image progressBar;
        [SerializeField] LanguageSource standardLanguageSource;
        [SerializeField] AnimationController animationController;

        InOutContentAnimationController inOutAnimationController;
        InputFieldAnimationController inputFieldAnimationController;
        SignupController controller;

        /// <summary>
        /// Keyed by FlowState; ToDictionary throws if two panels share a state.
        /// </summary>
        Dictionary<FlowState, UI_SignupStep> panels;
        UI_SignupStep currentOpenPanel;
        /// <summary>
        /// Saved in Show and restored in OnHideComplete, so the 60 fps setting lasts only while the
        /// popup is open.
        /// </summary>
        private int defaultFrameRate;
        private SignupPopupVO signupPopupVO;
        
        public override void Awake()
        {
            base.Awake();
            // Must run first: it may replace signupData and extend cachedPanels, which the
            // language setup and SetupPanels read; the controller must exist before SetupPanels
            // hands it to each panel.
            SetupDataModel();
            controller = new SignupController(IdentityBackend.Instance, stateMachine, OnFlowStateUpdated, OnError);
            SetupLanguageSource();
            inOutAnimationController = new InOutContentAnimationController(animationController, GetComponent<InOutContentAnimationSetup>());
            inputFieldAnimationController = new InputFieldAnimationController(animationController, GetComponent<InputFieldAnimationSetup>());
            SetupPanels();

            // Back and close share the popup's action table with the panels' buttons registered in
            // SetupPanels.
            availableActions[backButton.uiAction] = OnBackButtonClicked;
            availableActions[closeButton.uiAction] = AbortFlow;
        }

        private void OnEnable()
        {
            // Keeping the Animator off lets Show pick the start state without entering any state,
            // and therefore without opening panels, until OnShowComplete enables it.
            stateMachine.enabled = false;
        }


        private void OnError(ErrorCode errorCode, string errorMessage)
        {
            currentOpenPanel.ShowError(errorCode, errorMessage);
        }

        public override void Show(object viewObject)
        {
            Notifications.Instance.Dispatch("signup was OpenSignup");

            
            base.Show(viewObject);
            // viewObject must be a SignupPopupVO; the cast throws otherwise.
            signupPopupVO = (SignupPopupVO)viewObject;
            if (signupPopupVO.platformLinks == null)
            {
                // Only logged; the flow carries on with null links.
                Debug.LogError("missing access to signup links. You must provide the signup flow with access to signup links. Pass the access through the view object");
            }
            signupData.Links = signupPopupVO.platformLinks;

            if(!string.IsNullOrEmpty(signupPopupVO.email) && Validation.IsValidEmail(signupPopupVO.email))
            {
                controller.userModel.SetActiveEmail(signupPopupVO.email);
            }

            defaultFrameRate = Application.targetFrameRate;
            Application.targetFrameRate = 60;
            foreach (var panel in panels)
            {
                panel.Value.gameObject.SetActive(false);
            }
            closeButton.GetComponent<CanvasGroup>().alpha = 1;
            backButton.gameObject.SetActive(false);
            progressBar.fillAmount = 0;
            // Resets models, back stack and Animator so StartFlow below begins from a clean graph.
            controller.SetStartAllOver();
            // Fades both close and back buttons in from alpha 0 at the start of each run.
            AnimateNavigationButtons(false);
            StartFlow(signupPopupVO);
        }

        private void StartFlow(SignupPopupVO signupPopupVO)
        {
            // If both fields are empty, the Animator stays at its default state after the rebind.
            if (!string.IsNullOrEmpty(signupPopupVO.startStateName))
            {
                stateMachine.Play(Animator.StringToHash(signupPopupVO.startStateName));
            }
            else if (!string.IsNullOrEmpty(signupPopupVO.startTrigger))
            {
                stateMachine.SetTrigger(signupPopupVO.startTrigger);
            }
        }

        protected override void OnShowComplete()
        {
            base.OnShowComplete();
            OpenInitialFlowState();
            Notifications.Instance.Dispatch("signup was DidOpenSignup");
            
        }

        private void OpenInitialFlowState()
        {
            stateMachine.enabled = true;
        }

        private void SetupPanels()
        {
            panels = cachedPanels.Where(s => s.FlowState != FlowState.NONE).ToDictionary(s => s.FlowState);

            foreach (var panel in panels.Values)
            {
                panel.Initialize(controller, signupData, animationController, inOutAnimationController,inputFieldAnimationController);
                panel.SetupButtons(availableActions);
                panel.SetupInputFields();                
            }
        }

        private void OnBackButtonClicked(object obj)
        {
            controller.StateController.GoBack();
        }

        private void OnFlowStateUpdated(FlowState newState, object payload)
        {
            if (newState == FlowState.Exit)
            {
                ClosePopup();
                return;
            }

            if (!panels.ContainsKey(newState))
            {
                Debug.LogError("There is no panel configured for the flow state "+newState);
                return;
            }

            // The new panel opens only after the old one has finished animating out and been
            // deactivated.
            ClosePanel(currentOpenPanel, () =>
            {
                // On the user-details and consent steps the close and back buttons are faded out.
                if (newState == FlowState.CreateUserDetails || newState == FlowState.ConsentMidavel || newState == FlowState.ConsentPartners)
                {
                    AnimateNavigationButtons(true);
                }
        
                OpenPanel(panels[newState], payload);
            });
        }

        /// <summary>
        /// Before the first step there is no open panel, so the callback runs immediately.
        /// </summary>
        private void ClosePanel(UI_SignupStep currentOpenPanel, Action onClosed)
        {
            if (currentOpenPanel == null)
            {
                onClosed();
                return;
            }
            inOutAnimationController.AnimateStepOut(currentOpenPanel.GetComponent<InOutContentSetup>(), () =>
            {
                currentOpenPanel.gameObject.SetActive(false);
                onClosed();
            });
        }

        private void OpenPanel(UI_SignupStep panel, object payload)
        {
            if (panel)
            {
                Notifications.Instance.DispatchGameEvent(new ActivatedSignupStep { stepName = panel.name, step = controller.StateController.GetStep().ToString() });
                // Raycasting is off while the panel animates in, so taps are ignored until the
                // animation completes and OnShowComplete has run.
                GetComponent<GraphicRaycaster>().enabled = false;
                panel.gameObject.SetActive(true);
                panel.OnShow(payload);
                AnimateProgresBar();
                inOutAnimationController.AnimateStepIn(panel.GetComponent<InOutContentSetup>(),
                    () =>
                    {
                        GetComponent<GraphicRaycaster>().enabled = true;
                        panel.OnShowComplete();
                    });
            }

            SetBackButtonState(panel.hideBackButton);

            currentOpenPanel = panel;
        }

        /// <summary>
        /// Animates only when visibility must change, and forceHide overrides the stack. Example:
        /// two entries on the back stack and an inactive back button give showBack true, and the
        /// button fades in.
        /// </summary>
        private void SetBackButtonState(bool forceHide)
        {
            bool hideBack = !controller.StateController.CanGoBack() && backButton.gameObject.activeSelf;
            bool showBack = controller.StateController.CanGoBack() && !backButton.gameObject.activeSelf;
            if (forceHide)
            {
                hideBack = true;
                showBack = false;
            }
            if (hideBack)
            {
                AnimateBackButton(true);
            }
            else if (showBack)
            {
                AnimateBackButton(false);
            }
        }

        private void AbortFlow(object obj)
        {
            // Reports which step was open, then CloseFlow(true) records LoginAborted and routes
            // Exit back to OnFlowStateUpdated, which calls ClosePopup.
            Notifications.Instance.DispatchGameEvent(new AbortedSignupFlow { stepName = currentOpenPanel.name, step = controller.StateController.GetStep().ToString() });
            controller.CloseFlow(true);
        }

        private void ClosePopup()
        {
            Notifications.Instance.Dispatch("UINeedUpdating");
            Notifications.Instance.Dispatch("signup was CloseSignup", controller.SignupAuthenticationMethod);
            
            foreach (KeyValuePair<FlowState, UI_SignupStep> panelPair in panels)
            {
                panelPair.Value.ClearInputFields();
            }
            // Disabled before closing so no further state events reach the panels during the hide
            // animation.
            stateMachine.enabled = false;
            OnCloseClick();
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            Notifications.Instance.Dispatch("signup was DidCloseSignup", controller.SignupAuthenticationMethod);
            Application.targetFrameRate = defaultFrameRate;
            if (signupPopupVO.OnClosed != null)
            {
                signupPopupVO.OnClosed(controller.SignupAuthenticationMethod);
            }
        }

        private void AnimateProgresBar()
        {
            AnimationData data = new AnimationData(AnimationCurve.EaseInOut(0, 0, 1, 1), 0, 4);
            // Target fill is current step position over the asset's step count, e.g. step 3 of 6
            // animates to 0.5 from the current fill.
            FloatAnimator animator = new FloatAnimator { from = progressBar.fillAmount, to = controller.StateController.GetProgress(signupData.numberOfSteps), target = (amount => { progressBar.fillAmount = amount; }) };
            animationController.Animate(data, animator, null);
        }

        private void AnimateNavigationButtons(bool toHidden)
        {
            AnimateCloseButton(toHidden);
            AnimateBackButton(toHidden);
        }

        private void AnimateCloseButton(bool toHidden)
        {
            // Activated first so a fade-in is visible; the completion callback deactivates it only
            // when fading out.
            closeButton.gameObject.SetActive(true);

            CreateAlphaAnimators(toHidden, (data, animator) =>
            {
                animator.canvasGroup = closeButton.GetComponent<CanvasGroup>();
                animationController.Animate(data, animator, () => { closeButton.gameObject.SetActive(!toHidden); });
            });
        }

        private void AnimateBackButton(bool toHidden)
        {
            backButton.gameObject.SetActive(true);

            CreateAlphaAnimators(toHidden, (data, animator) =>
            {
                animator.canvasGroup = backButton.GetComponent<CanvasGroup>();
                animationController.Animate(data, animator, () => { backButton.gameObject.SetActive(!toHidden); });
            });
        }

        private void CreateAlphaAnimators(bool toHidden, System.Action<AnimationData, AlphaAnimator> callback)
        {
            AnimationData data = new AnimationData(AnimationCurve.EaseInOut(0, 0, 1, 1), 0, 4);
            // Hiding runs alpha 1 to 0, showing runs 0 to 1.
            AlphaAnimator animator = new AlphaAnimator { from = toHidden ? 1 : 0, to = toHidden ? 0 : 1 };
            callback(data, animator);
        }

        private void SetupDataModel()
        {
            // When the asset is missing, the inspector's signupData is used unchanged.
            SignupFlowDataModel data = SignupFlowDataModel.LoadAsset();
            if (data != null)
            {
                signupData = data;
                if (signupData.customSignupSteps != null)
                {
                    // Custom panels are placed under the grandparent of the Intro panel; First
                    // throws if no cached panel has the Intro state.
                    var container = cachedPanels.First(o => o.FlowState == FlowState.Intro).transform.parent.parent;
                    List<UI_SignupStep> instanciated = new List<UI_SignupStep>();

                    foreach (var panel in signupData.customSignupSteps.cachedPanels)
                    {
                        instanciated.Add(Instantiate(panel, container, false));
                    }

                    cachedPanels = cachedPanels.Concat(instanciated).ToArray();
                }
            }

            if (signupData.stateMachineController)
            {
                stateMachine.runtimeAnimatorController = signupData.stateMachineController;
            }

            if (signupData.facebookPermissions != null)
            {
                // Overrides the static list for every later Facebook connect in the app.
                SignupFacebookConnection.facebookPermissions = signupData.facebookPermissions;
            }
        }

        private void SetupLanguageSource()
        {
            
            if (signupData.languageSource != null)
            {
                
                // A custom source replaces the standard one; either way, all text is then
                // re-localized.
                LocalizationManager.UnRegisterSource(standardLanguageSource);
                LocalizationManager.RegisterSource(signupData.languageSource.SourceData);
                
            }
            else
            {
                
                LocalizationManager.RegisterSource(standardLanguageSource.SourceData);
            }

            LocalizationManager.UpdateSources();
            LocalizationManager.LocalizeAll(true);
           
        }
        
    }
}
