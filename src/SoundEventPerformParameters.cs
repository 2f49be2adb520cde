using System;
using UnityEngine.Audio;

/// <summary>
/// Struct used as arguments when playing a SoundEvent
/// </summary>
public struct SoundEventPerformParameters
{
    /// <summary>
    /// Cutoff mode for the sound
    /// </summary>
    public enum CutoffType
    {
        /// <summary>
        /// No cutoff
        /// </summary>
        None,
        /// <summary>
        /// Stop playing the currently playing instance of this event and instead play this one
        /// </summary>
        CancelCurrent,
        /// <summary>
        /// Queue up the sounds so they will play after each other
        /// </summary>
        Queue,
        /// <summary>
        /// Ignore playing this sound if the sound is already playing.
        /// </summary>
        Ignore
    }

    /// <summary>
    /// The sound event to play
    /// </summary>
    public SoundEvent Event;

    /// <summary>
    /// Output mixer group for the sound. If this is empty, the background audio mixer group for the
    /// studio is used
    /// </summary>
    public AudioMixerGroup AudioMixerGroup;

    /// <summary>
    /// Cutoff style
    /// </summary>
    public CutoffType Cutoff;

    /// <summary>
    /// Callback to call when done playing the event
    /// </summary>
    public Action Callback;
}
