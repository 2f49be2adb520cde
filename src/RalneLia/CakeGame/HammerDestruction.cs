/*
 * Hammer destruction of the cake. The routine resets its flags, shows the hammer, plays the hammer
 * sounds after preSoundDelay, and waits until HammerSmashDone and FlatCakeRemoved have both been
 * called. It then waits postSmashDelay. HammerSmashDown fires the layer animator's smash trigger
 * and flings the loose toppings away from the tiers' average position. FlatCakeRemoved later
 * destroys those flung toppings. The tiers are moved only by the animator, and this class does not
 * reset them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalneLia.CakeGame
{
	public class HammerDestruction : CakeDestructionButton
	{
        // Properties ==========================================================
        [Header("Object Links")]
        [SerializeField] private GameObject hammerObject;
        [SerializeField] private Animator cakeLayersAnimator;
        [SerializeField] private SoundEvent cakeDestructionHammer;

        [Header("Settings")]
        [SerializeField] private float postSmashDelay = 1.5f;
        [SerializeField] private float preSoundDelay = 0.2f;
        [SerializeField, MinMax(0, 2000f)] private MinMaxFloat explosionForce;
        [SerializeField, MinMax(-500f, 500f)] private MinMaxFloat rotationForce;


        // Fields ==============================================================
        private readonly int CAKE_SMASH_TRIGGER_HASH = Animator.StringToHash("SmashedByHammer");

        /// <summary>
        /// ExplodeItems creates this list and FlatCakeRemoved empties it. HammerSmashDown therefore
        /// has to run before FlatCakeRemoved in each sequence.
        /// </summary>
        private List<Rigidbody2D> rigidbodies;
        private bool hammerSmashDone;
        private bool flatCakeRemoved;


        // Methods ------------------------------------------------------------
        protected override IEnumerator CakeDestructionRoutine()
        {
            Initialize();

            // Spawn hammer
            hammerObject.SetActive(true);

            yield return new WaitForSeconds(preSoundDelay);
            SoundManager.Instance.PlaySound("CakeHammer");
            cakeDestructionHammer.Post();

            // Wait for it to land
            yield return new WaitUntil(() => hammerSmashDone && flatCakeRemoved);
            yield return new WaitForSeconds(postSmashDelay);
        }

        private void Initialize()
        {
            hammerSmashDone = false;
            flatCakeRemoved = false;
        }

        public void HammerSmashDown()
        {
            cakeLayersAnimator.SetTrigger(CAKE_SMASH_TRIGGER_HASH);
            ExplodeItems();
        }

        public void HammerSmashDone()
        {
            hammerSmashDone = true;
            hammerObject.SetActive(false);
        }

        public void FlatCakeRemoved()
        {
            for (int i = 0; i < rigidbodies.Count; i++)
            {
                // Destroyed Unity objects compare equal to null, so toppings that are already gone
                // are skipped.
                if (rigidbodies[i] != null)
                {
                    Destroy(rigidbodies[i].gameObject);
                }
            }
            rigidbodies.Clear();
            // This is the second flag the routine's WaitUntil needs, so the routine can only move
            // on after cleanup.
            flatCakeRemoved = true;
        }

        private void ExplodeItems()
        {
            CakeItem[] cakeItems = FindObjectsOfType<CakeItem>();
            for (int i = 0; i < cakeItems.Length; i++)
            {
                cakeItems[i].transform.SetParent(null);
            }

            CakeLayer[] cakeLayers = FindObjectsOfType<CakeLayer>();
            Vector3 avgPos = Vector3.zero;
            for (int i = 0; i < cakeLayers.Length; i++)
            {
                avgPos += cakeLayers[i].transform.position;
            }
            // For tiers at y 0, 1 and 2 the centre is y 1. This needs at least one CakeLayer,
            // since zero would divide by zero.
            avgPos /= cakeLayers.Length;

            List<Transform> destructables = new List<Transform>();
            // Only toppings get physics here. The tiers stay under animator control for the smash.
            destructables.AddRange(cakeItems.Select(item => item.transform));

            rigidbodies = new List<Rigidbody2D>(destructables.Count);
            destructables.ForEach(t =>
            {
                Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                if (rb == null)
                {
                    rb = t.gameObject.AddComponent<Rigidbody2D>();
                }
                // A very high gravity scale makes the flung toppings drop off quickly after their
                // upward kick.
                rb.gravityScale = 500f;
                rigidbodies.Add(rb);
            });
            rigidbodies.ForEach(rb =>
            {
                rb.isKinematic = false;
                Vector3 dirAway = rb.transform.position - avgPos;
                // Same scheme as the bomb, but relative to the tiers' centre. A topping straight
                // above, (0,1,0), plus x -0.5 and y 0.8 gives (-0.5,1.8) before scaling by the
                // random force.
                Vector3 dir = dirAway.normalized + (Vector3.right * Random.Range(-1f, 1f)) + (Vector3.up * Random.Range(0.5f, 1f));
                Vector3 force = dir * Random.Range(explosionForce.MinValue, explosionForce.MaxValue);
                rb.AddForce(force, ForceMode2D.Impulse);
                rb.AddTorque(Random.Range(rotationForce.MinValue, rotationForce.MaxValue));
            });
        }
	}
}
