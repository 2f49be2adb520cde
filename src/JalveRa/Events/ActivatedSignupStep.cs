/*
 * Holds stepName and step for a signup step; its Execute yields no player events.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
	public class ActivatedSignupStep : IGameEvent
	{
		public string stepName;
		public string step;

		public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			yield break;
		}
	}
}
