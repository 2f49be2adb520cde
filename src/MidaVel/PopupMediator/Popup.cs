/*
 * Defines the parameter structs and notification names for opening and closing popups, and the
 * Popup base component that runs one popup's show/hide cycle. Awake loads animation clips from
 * PopupMediator and registers each child PopupButton and PopupToggle action name with a null
 * handler. Show plays the in-animation; LateUpdate notices when it stops and calls OnShowComplete,
 * which enables raycasting and subscribes to ExecuteUIAction. Hide unsubscribes and plays the
 * out-animation, and OnHideComplete disables the Canvas and dispatches ClosedPopup. Incoming UI
 * actions are matched by name against availableActions, so subclasses attach behaviour by
 * assigning handlers to those names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MidaVel.Plugin.Backend;
using MidaVel.UIActions;
using MidaVel.Plugin.LitJson;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

namespace MidaVel.PopupMediator
{
    public struct OpenPopupParameters
    {
        public string PopupName;
        public object ViewObject;
        
        public override string ToString()
        {
            return PopupName;
        }
    }

    public struct ClosePopupParameters
    {
        public string PopupName;
        public Popup Popup;

        public override string ToString()
        {
            return PopupName;
        }
    }

    public class NotificationIds
    {
        public class Popups
        {   
            public const string OpeningPopup = "Opening Popup";
            public const string ClosingPopup = "Closing Popup";
            
            public const string OpenPopup = "OpenPopup";
            public const string ClosePopup = "ClosePopup";
            public const string ClosedPopup = "ClosedPopup";
        }

        public class PopupEvents
        {
            public const string Add = "Register Event";
            public const string Remove = "Unregister Event";
        }

        public class UIActions
        {
            public const string AddUIAction = "Add UI Action";
            public const string RemoveUIAction = "Remove UI Action";

            public const string ExecuteUIAction = "Execute UI Action";
        }
    }

    public class DefaultUIActions
    {
        /// <summary>
        /// OnExecuteAction compares only the name, so any action named CLOSE_POPUP that has no
        /// handler closes the popup.
        /// </summary>
        public static UIAction CLOSE_ACTION = new UIAction{name = "CLOSE_POPUP", payload = null};
    }

    public class Popup : MonoBehaviour
    {
        public UISortingLayer SortingLayer = UISortingLayer.Popup;
        /// <summary>
        /// Maps UI action names to handlers; a null handler is allowed only for CLOSE_POPUP, and
        /// any other null raises an exception when that action arrives.
        /// </summary>
        public Dictionary<string, Action<object>> availableActions = new Dictionary<string, Action<object>>();

        public bool animateIn = true;
        public bool animateOut = true;
        /// <summary>
        /// Passed to PopupMediator.GetAnimations when Awake builds the clip list.
        /// </summary>
        public bool useDefaults = true;
        
        public UnityEvent OnBeginShowEvent;
        public UnityEvent OnShowCompleteEvent;
        public UnityEvent OnBeginHideEvent;
        public UnityEvent OnHideCompleteEvent;

        protected Canvas canvas;
        private Animation anim;
        /// <summary>
        /// Polled in LateUpdate to detect when the current clip has finished.
        /// </summary>
        private bool animatingIn;
        private bool animatingOut;

        internal int SortingOrder
        {
            get
            {
                // Looks the Canvas up lazily and reports order 0 when the object has none.
                if (canvas == null) canvas = GetComponent<Canvas>();
                return canvas != null ? canvas.sortingOrder : 0;
            }
        }

        public virtual void Awake()
        {
            anim = GetComponent<Animation>();
            if (anim)
            {
                // Stops the Animation component from starting a clip on its own, so only Show and
                // Hide start clips.
                anim.playAutomatically = false;

                var animations = PopupMediator.GetAnimations(this, useDefaults);

                foreach (var popupAnimation in animations.animations)
                {
                    if (popupAnimation.Value != null)
                    {
                        // Clips are named after their PopupAnimationType, which is how Show and
                        // Hide find InFromTop and OutToTop. Animating in or out therefore needs an
                        // Animation component holding those clips.
                        anim.AddClip(popupAnimation.Value, popupAnimation.Key.ToString());
                    }
                }
            }

            var buttons = GetComponentsInChildren<PopupButton>(true);
            var toggles = GetComponentsInChildren<PopupToggle>(true);

            DetectButtonDuplicates(buttons, toggles);

            foreach (var button in buttons)
            {
                // The indexer, unlike Add, lets repeated action names overwrite instead of
                // throwing. It also resets any handler set earlier, so subclasses should assign
                // handlers after this Awake runs.
                availableActions[button.uiAction] = null;
            }

            foreach (var for_toggle in toggles)
            {
                availableActions[for_toggle.uiAction] = null;
            }
        }


        [ContextMenu("Find popup button duplicates")]
        public void DetectButtonDuplicates(PopupButton[] buttons, PopupToggle[] toggles)
        {
        }

        [Conditional("UNITY_EDITOR")]
        private void EditorValidateButtons(PopupButton[] buttons)
        {
            var duplicates = buttons
                .Where(b => b.uiAction != "defined_by_code" && b.uiAction != "CLOSE_POPUP")
                .GroupBy(x => x.uiAction)
                .Where(g => g.Count() > 1)
                .ToDictionary(key => key.Key, value => value.ToList());


            foreach (KeyValuePair<string, List<PopupButton>> kvp in duplicates)
            {
                string key = string.IsNullOrEmpty(kvp.Key) ? "<empty id>" : kvp.Key;

                foreach (var button in kvp.Value)
                {
                    Debug.LogError("there was a duplicate button ui action key: " + key, button);
                }
            }
        }

        [Conditional("UNITY_EDITOR")]
        private void EditorValidateToggles(PopupToggle[] toggles)
        {
            var duplicates = toggles
                .Where(b => b.uiAction != "defined_by_code")
                .GroupBy(x => x.uiAction)
                .Where(g => g.Count() > 1)
                .ToDictionary(key => key.Key, value => value.ToList());


            foreach (KeyValuePair<string, List<PopupToggle>> kvp in duplicates)
            {
                string key = string.IsNullOrEmpty(kvp.Key) ? "<empty id>" : kvp.Key;

                foreach (var button in kvp.Value)
                {
                    Debug.LogError("there was a duplicate button ui action key: " + key, button);
                }
            }
        }


        private void OnDestroy()
        {
            // Keeps the notification hub from calling into a destroyed popup.
            Notifications.Instance.Unregister(NotificationIds.UIActions.ExecuteUIAction, ExecutePopUpAction);
        }

        private void ExecutePopUpAction(object payload)
        {
            if (payload is UIAction)
            {
                UIAction uiAction = (UIAction) payload;
                OnExecuteAction(uiAction);
            }
        }

        public virtual void OnExecuteAction(UIAction uiAction)
        {
            // Action names this popup did not register are ignored silently.
            if (availableActions.Any(kvp => kvp.Key == uiAction.name))
            {
                var action = availableActions[uiAction.name];
                if (action != null)
                {
                    action(uiAction.payload);
                }
                else
                {
                    if (uiAction.name == DefaultUIActions.CLOSE_ACTION.name)
                    {
                        OnCloseClick();
                    }
                    else
                    {
                        throw new UnassignedReferenceException(
                            "Please assign an Action to the following dictionary index. Alternatively ensure that your ui Action id is unique: " +
                            uiAction.name);
                    }
                }
            }
        }

        public virtual void Show(object viewObject)
        {
            Notifications.Instance.Dispatch(NotificationIds.Popups.OpeningPopup);

            if (animateIn)
            {
                // Forcibly resample animation to first frame to prevent 1st frame flash
                anim.GetClip(PopupAnimationType.InFromTop.ToString()).SampleAnimation(gameObject, 0f);
                anim.Play(PopupAnimationType.InFromTop.ToString());
                animatingIn = true;
            }
            else
            {
                // Without animation, OnShowComplete runs before OnBeginShowEvent below, so
                // listeners see the complete event first.
                OnShowComplete();
            }

            
            OnBeginShowEvent.Invoke();
        }

        protected virtual void OnShowComplete()
        {
            // Input and UI-action handling start only here, after any in-animation, and this
            // GetComponent call needs a GraphicRaycaster on the same object.
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            
            Notifications.Instance.Register(NotificationIds.UIActions.ExecuteUIAction, ExecutePopUpAction);
            
            OnShowCompleteEvent.Invoke();
        }

        public virtual void Hide()
        {
            Notifications.Instance.Dispatch(NotificationIds.Popups.ClosingPopup);
            // Unsubscribing first stops actions during the out-animation. Clearing animatingIn
            // keeps LateUpdate from calling OnShowComplete, which would resubscribe, if Hide
            // interrupts the in-animation.
            Notifications.Instance.Unregister(NotificationIds.UIActions.ExecuteUIAction, ExecutePopUpAction);
            animatingIn = false;
            
            if (animateOut)
            {
                anim.Play(PopupAnimationType.OutToTop.ToString());
                animatingOut = true;
            }
            else
            {
                // As with Show, the complete callback then fires before OnBeginHideEvent.
                OnHideComplete();
            }
            
            OnBeginHideEvent.Invoke();
        }

        protected virtual void OnHideComplete()
        {
            // The popup is hidden by disabling its Canvas, not destroyed. ClosedPopup carries the
            // runtime type name, so a subclass reports its own name.
            GetComponent<Canvas>().enabled = false;
            Notifications.Instance.Dispatch(NotificationIds.Popups.ClosedPopup,
                new ClosePopupParameters {PopupName = GetType().Name, Popup = this});
            
            OnHideCompleteEvent.Invoke();
        }

        public void OnCloseClick()
        {
            // Closing goes through PopupMediator rather than calling Hide directly.
            PopupMediator.ClosePopup(this);
        }

        public virtual void LateUpdate()
        {
            // Polls after all Update calls each frame; a clip's end is seen on the first frame
            // that isPlaying is false.
            if (animatingIn)
            {
                if (!anim.isPlaying)
                {
                    animatingIn = false;
                    OnShowComplete();
                }
            }

            if (animatingOut)
            {
                if (!anim.isPlaying)
                {
                    animatingOut = false;
                    OnHideComplete();
                }
            }
        }

        public virtual void OnCovered()
        {
            // While covered, the popup ignores raycast input and UI actions; OnUncovered restores
            // both.
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            Notifications.Instance.Unregister(NotificationIds.UIActions.ExecuteUIAction, ExecutePopUpAction);
        }

        public virtual void OnUncovered()
        {
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            Notifications.Instance.Register(NotificationIds.UIActions.ExecuteUIAction, ExecutePopUpAction);
        }
    }
}
