/*
 * Asset that maps note names to sets of audio clips and returns a random variation for a requested
 * note.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalneLia.DinnerMusic
{
    [CreateAssetMenu(menuName = "Minigames/Dinner Game/Musical Sound Container")]
    public class MusicalSoundContainer : ScriptableObject
    {
        [SerializeField] List<SoundWithID> Sounds;


        public AudioClip GetSoundForNote(string Note)
        {
            // First throws if no entry has this note, and with duplicate notes the earliest in the
            // list wins.
            SoundWithID sound = Sounds.First(s => s.Note == Note);

            return sound.GetSound();
        }
        
        [System.Serializable]
        public class SoundWithID
        {
            public string Note;
            public AudioClip[] Variations;
            
            public AudioClip GetSound()
            {
                // The int overload excludes the upper bound, so three variations give index 0, 1
                // or 2.
                int index = Random.Range(0, Variations.Length);
                return Variations[index];
            }
        }
    }

}
