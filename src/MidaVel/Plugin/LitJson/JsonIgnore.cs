using System;

namespace MidaVel.Plugin.LitJson
{
	/// <summary>
	/// Leaves a field or property out of the JSON; by default both when writing and when reading.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute
	{
		public JsonIgnoreWhen Usage { get; private set; }

		public JsonIgnoreAttribute ()
		{
			Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
		}

		public JsonIgnoreAttribute (JsonIgnoreWhen usage)
		{
			Usage = usage;
		}
	}
}
