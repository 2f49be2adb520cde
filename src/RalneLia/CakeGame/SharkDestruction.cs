/*
 * Shark destruction of the cake. The routine resets its flag, shows the shark and plays its sound
 * after preSoundDelay. It then waits until SharkIsGone is called, posts the shark sound event and
 * pauses for postDestructionDelay. SharkStartsEatingCake fires the layer animator's eaten trigger,
 * and SharkEatsCake removes every active CakeItem found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.CakeGame
{
    public class SharkDestruction : CakeDestructionButton
    {
        // Properties ==========================================================

        [Header("Object Links")]
        [SerializeField] private Animator cakeLayerAnimator;
        [SerializeField] private GameObject sharkObject;
        [SerializeField] private GameObject cakeExplodeParticles;
        [SerializeField] private SoundEvent cakeDestructionShark;

        [Header("Settings")]
        [SerializeField] private float postDestructionDelay = 0.5f;
        [SerializeField] private float preSoundDelay = 0.2f;


        // Fields ==============================================================
        private readonly int CAKE_EATEN_BY_SHARK_TRIGGER_HASH = Animator.StringToHash("EatenByShark");

        private bool sharkIsGone;

        // Methods ------------------------------------------------------------
        protected override IEnumerator CakeDestructionRoutine()
        {
            // Clearing the flag on every run makes the WaitUntil below wait again, rather than
            // passing at once from the previous run.
            Initialize();
            sharkObject.SetActive(true);

            yield return new WaitForSeconds(preSoundDelay);
            SoundManager.Instance.PlaySound("CakeShark");

            // Wait for the shark to leave
            yield return new WaitUntil(() => sharkIsGone);
            cakeDestructionShark.Post();
            yield return new WaitForSeconds(postDestructionDelay);
        }

        private void Initialize()
        {
            sharkIsGone = false;
        }

        public void SharkStartsEatingCake()
        {
            cakeLayerAnimator.SetTrigger(CAKE_EATEN_BY_SHARK_TRIGGER_HASH);
        }

        public void SharkEatsCake()
        {
            // FindObjectsOfType returns only active objects, so inactive toppings are left in
            // place.
            CakeItem[] cakeItems = FindObjectsOfType<CakeItem>();
            for (int i = 0; i < cakeItems.Length; i++)
            {
                Destroy(cakeItems[i].gameObject);
            }
        }

        public void SharkIsGone()
        {
            sharkObject.SetActive(false);
            // This is the only condition the routine waits on, so setting it lets the destruction
            // move on to its end.
            sharkIsGone = true;
        }
    }
}
