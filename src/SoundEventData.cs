/*
 * Ties a sound event to its source so both stop together.
 */
using UnityEngine;

public class SoundEventData
{
    public SoundEvent Event;
    public AudioSource Source;

    public void Stop()
    {
        Event.Stop();
        Source.Stop();
    }
}
