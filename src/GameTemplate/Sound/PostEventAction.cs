/*
 * Action that posts another SoundEvent, ignoring the passed parameters; Stop does nothing.
 */
using UnityEngine;

namespace GameTemplate.Sound
{
    public class PostEventAction : SoundAction
    {
        public SoundEvent Event;

        public override void Execute(SoundEventPerformParameters data)
        {
            Event.Post();
        }

        public override void Stop()
        {
        }
    }
}
