using System;

namespace MidaVel.Plugin.LitJson
{
    /// <summary>
    /// Configure when the field should be ignored
    /// </summary>
    [Flags]
    public enum JsonIgnoreWhen
    {
        /// <summary>
        /// Flag values, so Serializing | Deserializing ignores the field in both directions.
        /// </summary>
        Never = 0,
        Serializing = 1,
        Deserializing = (1 << 1)
    }
}
