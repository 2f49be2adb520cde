/*
 * Base state component: Init stores the manager and the error callback, and the activation hooks
 * do nothing by default so subclasses can override them.
 */
using System;
using System.Collections.Generic;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	using UnityEngine;

	public class StateView : MonoBehaviour, IState
	{
		public StateId stateId;

		protected IStateMachineManager manager;
		protected OnErrorDelegate OnError;

		protected object currentPayload;

		public StateId GetStateId()
		{
			return stateId;
		}
		
		public void Init(IStateMachineManager stateMachineManager, OnErrorDelegate onError)
		{
			manager = stateMachineManager;
			OnError = onError;
		}

		public virtual void AssignButtonActions(Dictionary<string, Action<object>> actions)
		{
		}

		public virtual void WillDeactivate()
		{
		}

		public virtual void DidDeactivate()
		{
		}

		public virtual void WillActivate(object payload)
		{
			// Subclasses that override WillActivate must call the base method to keep
			// currentPayload set.
			currentPayload = payload;
		}

		public virtual void DidActivate()
		{
		}
	}
}
