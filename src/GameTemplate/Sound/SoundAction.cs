/*
 * Base asset for a sound event step: Execute starts it with the perform parameters, Stop halts it.
 */
namespace GameTemplate.Sound
{
	using UnityEngine;

	[System.Serializable]
	public abstract class SoundAction : ScriptableObject
	{
		public abstract void Execute(SoundEventPerformParameters data);

		public virtual event SoundActionEvent OnDone;

		public abstract void Stop();
	}
}
