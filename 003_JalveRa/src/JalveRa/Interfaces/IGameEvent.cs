using System.Collections.Generic;

namespace JalveRa.Interfaces
{
	public interface IGameEvent
	{
		IEnumerable<IPlayerEvent> Execute(IGameEventData data);
	}
}
