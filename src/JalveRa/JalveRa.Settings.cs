/*
 * Game events that turn a music or sound toggle into one player event, which writes the flag to
 * player data.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;

namespace JalveRa
{
    public class ToggleMusicEvent : IGameEvent
    {
        public bool isOn;
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            // Only one event is yielded, with isOn copied into playMusic.
            yield return new SetMusicPlayerEvent
            {
                playMusic = isOn
            };
        }
    }

    public class ToggleSoundEvent : IGameEvent
    {
        public bool isOn;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new SetSoundPlayerEvent
            {
                playSound = isOn
            };
        }
    }

}
