/*
 * Scales the AudioSource pitch once by a random factor; randomPercent 10 gives a factor from 0.9
 * to 1.1.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXPitchRandomizer : MonoBehaviour
    {
        public float randomPercent = 10;

        void Start()
        {
            transform.GetComponent<AudioSource>().pitch *= 1 + Random.Range(-randomPercent/100, randomPercent/100);
        }
    }
}
