using System.Collections;
using UnityEngine;

namespace OblaTia
{
    /// <summary>
    /// Holds the game's ad service (AdMob) and runs its coroutines; both come into being on first
    /// use and last across scenes.
    /// </summary>
    public class AdService : Singleton<AdService>
    {
        private static IAdService service;

        public static IAdService Service
        {
            get
            {
                if (service == null)
                {
                    service = new SolleTo.AdmobController();
                }
                return service;
            }
        }

        public static Coroutine StartCo(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }
    }
}
