/*
 * Base IState that holds its StateId, the manager and error callback passed to Init, and the
 * payload from the last WillActivate. The other lifecycle hooks are empty virtuals for subclasses
 * to fill.
 */
using MidaVel.GameTemplate.GenericStateMachine;
using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	public class StateEntity : IState
	{
		public StateId StateId;

		protected IStateMachineManager manager;
		protected OnErrorDelegate OnError;
		protected object currentPayload;

		/// <summary>
		/// Leaves StateId null; only the string constructor sets it.
		/// </summary>
		protected StateEntity () {}
		
		public StateEntity(string id)
		{
			StateId = new StateId(id);
		}
		
		public StateId GetStateId()
		{
			return StateId;
		}
		
		public void Init (IStateMachineManager stateMachineManager, OnErrorDelegate onError)
		{
			manager = stateMachineManager;
			OnError = onError;
		}
		
		public virtual void WillDeactivate()
		{
		}
		
		public virtual void DidDeactivate()
		{
		}
		
		/// <summary>
		/// An override that skips the base call leaves currentPayload at its previous value.
		/// </summary>
		public virtual void WillActivate(object payload)
		{
			currentPayload = payload;
		}
		
		public virtual void DidActivate()
		{	
		}
	}
}
