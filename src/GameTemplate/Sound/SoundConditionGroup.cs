/*
 * A missing or empty condition list counts as satisfied; otherwise each condition's IsSatisfied
 * must return true, checked in order until one fails.
 */
namespace GameTemplate.Sound
{
	using System;
	using System.Collections.Generic;

	public abstract class SoundCondition
	{
		public abstract bool IsSatisfied();
	}

	[Serializable]
	public class SoundConditionGroup
	{
		public List<SoundCondition> Conditions;

		public bool AllConditionsSatisfied()
		{
			if (Conditions == null || Conditions.Count == 0)
			{
				return true;
			}

			return Conditions.TrueForAll(c => c.IsSatisfied());
		}
	}
}
