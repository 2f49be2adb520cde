/*
 * Base for player events. Each instance stamps its creation time, and GetTime gives the current
 * Unix time in whole seconds, which the events here use. Receiver and Time are left out of LitJson
 * output.
 */
using System;
using JalveRa.Interfaces;
using MidaVel.Plugin.LitJson;

namespace JalveRa.Events
{
	public class BaseEvent
	{
		public readonly static DateTime EPOCH_START = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public BaseEvent ()
		{
			this.Time = BaseEvent.GetTime;
		}

		[JsonIgnore]
		public EventReceiver Receiver { get; set; }

		[JsonIgnore]
		[Obsolete("This parameter should be replaced by using IGameEventData.Time instead")]
		public long Time { get; set; }

		public static long GetTime
		{
			get
			{
				return (long)(DateTime.UtcNow - BaseEvent.EPOCH_START).TotalSeconds;
			}
		}
	}

}
