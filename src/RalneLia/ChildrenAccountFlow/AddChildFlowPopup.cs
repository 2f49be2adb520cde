/*
 * Popup hosting the add, edit and delete child flow. Show takes an AddChildFlowVO, keeps its child
 * for the views to read, and starts the state machine in add or edit mode. Start has every state
 * view register its button handlers in the popup's action table. When hiding finishes, the VO's
 * close callback runs if one was given.
 */
using MidaVel.PopupMediator;
using System;
using System.Collections.Generic;
using UnityEngine;
using MidaVel.Plugin.SignupWizard_2_0;
using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildFlowPopup : Popup
    {
        public class AddChildFlowVO
        {
            public enum Behaviour { Add, Edit };
            public Behaviour behaviour;
            public Action AddChildFlowPopupClosed;
            public Child childForEdit;
        }

        /// <summary>
        /// Reset from the VO's childForEdit on every Show. DeleteChild and DeleteChildDone read it
        /// when they are enabled.
        /// </summary>
        public Child editThisChild;

        public ChildAvatarLookup childAvatarLookup;

        [UnityEngine.SerializeField]
        private AddChildFlowStateMachine stateMachineManager;
        private AddChildFlowPopup.AddChildFlowVO VO;

        [HideInInspector]
        public AnimationController animationController;
        [HideInInspector]
        public InputFieldAnimationController inputFieldAnimationController;
        public AnimationCurve animationCurve;

        public float speed;
        private void Start()
        {
            stateMachineManager.SetupButtons(availableActions);
        }

        public override void Awake()
        {
            base.Awake();
            this.animationController = GetComponent<AnimationController>();
            this.inputFieldAnimationController = new InputFieldAnimationController(this.animationController, base.GetComponent<InputFieldAnimationSetup>());
        }

        public override void Show(object viewObject)
        {
            base.Show(viewObject);
            // The cast throws unless viewObject is an AddChildFlowVO. The VO is kept so
            // OnHideComplete can reach its close callback.
            VO = (AddChildFlowVO)viewObject;
            editThisChild = VO.childForEdit;
            stateMachineManager.Begin(VO.behaviour);
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            if (null != VO.AddChildFlowPopupClosed)
            {
                VO.AddChildFlowPopupClosed();
            }
        }
    }
}
