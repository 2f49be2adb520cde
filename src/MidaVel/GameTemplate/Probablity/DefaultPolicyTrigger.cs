/*
 * Adapts a target and its ProbabilityCurve to IPolicyTrigger. When IsSelectable returns false, the
 * probability is 0 and the curve is not advanced. Selection rewinds the curve to tick 0, then
 * calls OnWasSelected.
 */
using System;

namespace MidaVel.GameTemplate.Probablity
{
	public class DefaultPolicyTrigger<T> : IPolicyTrigger<T>
	{
		public System.Func<bool> IsSelectable = () => true;
		public System.Action<DefaultPolicyTrigger<T>> OnWasSelected = (DefaultPolicyTrigger<T> trigger) => { };
		public T target;
		public ProbabilityCurve probabilityCurve;
		
		public T GetTarget() => target;
		public float GetProbability() => IsSelectable() ? probabilityCurve.GetProbability() : 0f;
		
		public void OnSelected()
		{
			probabilityCurve.SetTick(0);
			OnWasSelected(this);
		}
    }
}
