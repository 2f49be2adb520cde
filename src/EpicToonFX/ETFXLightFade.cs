/*
 * Fades a Light on the same object linearly to zero over life seconds, then removes the Light when
 * killAfterLife is set.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXLightFade : MonoBehaviour
    {
        Light li;
        float initIntensity;

        [Header("Seconds to dim the light")] public float life = 0.2f;

        public bool killAfterLife = true;

        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                MonoBehaviour.print("No light object found on " + gameObject.name);
            }
        }

        // Dims the light, removes the light component at 0
        void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // Subtracting the same share of the starting intensity each second reaches zero
                // after life seconds. For example, intensity 2 with life 0.2 drops 10 per second,
                // about 0.17 per frame at 60 fps.
                li.intensity -= initIntensity * (Time.deltaTime/life);
                if(killAfterLife && (li.intensity <= 0f))
                {
                    // Later Update calls find no Light and do nothing.
                    Destroy(gameObject.GetComponent<Light>());
                }
            }
        }
    }
}
