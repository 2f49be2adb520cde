/*
 * Bomb destruction of the cake. The routine resets its two flags, records each cake layer's
 * position, shows the bomb and plays a sound after preSoundDelay. It then waits until both
 * ExplodeBomb and BombIsGone have been called. ExplodeBomb detaches the toppings, flings layers
 * and toppings with random impulses and removes the toppings. After postExplosionDelay the routine
 * fires the layer animator's Spawn trigger and puts each layer back, kinematic and still, at its
 * recorded position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace RalneLia.CakeGame
{
    public class CakeBombExplosion : CakeDestructionButton
    {
        [Header("Object Links")]
        [SerializeField] private GameObject bombObject;
        [SerializeField] private Animator cakeLayersAnimator;
		[SerializeField] private SoundEvent cakeDestructionBomb;

		[Header("Settings")]
        [SerializeField, MinMax(0, 2000f)] private MinMaxFloat explosionForce;
        [SerializeField, MinMax(-500f, 500f)] private MinMaxFloat rotationForce;
        [SerializeField] private float postExplosionDelay = 1f;
        [SerializeField] private float preSoundDelay = 0.1f;


        private readonly int CAKE_SPAWN_TRIGGER_HASH = Animator.StringToHash("Spawn");

        private bool bombExploded;
        private bool bombGone;
        /// <summary>
        /// CakeLayers fills this once, on first use. Layers created after that first lookup are not
        /// included.
        /// </summary>
        private CakeLayer[] cachedCakeLayers;

        private CakeLayer[] CakeLayers
        {
            get
            {
                if (cachedCakeLayers == null)
                {
                    cachedCakeLayers = FindObjectsOfType<CakeLayer>();
                }
                return cachedCakeLayers;
            }
        }

        private void Initialize()
        {
            bombExploded = false;
            bombGone = false;
        }

        protected override System.Collections.IEnumerator CakeDestructionRoutine()
		{
            Initialize();
            // Positions are saved before the explosion moves anything, so the loop at the end can
            // put each layer back in place.
            Vector3[] originalPositions = new Vector3[CakeLayers.Length];

            for (int i = 0; i < CakeLayers.Length; i++)
            {
                originalPositions[i] = CakeLayers[i].transform.position;
            }

            // Spawn bomb
            bombObject.SetActive(true);

            yield return new WaitForSeconds(preSoundDelay);
            SoundManager.Instance.PlaySound("CakeBomb");

            // Wait for it to land
            yield return new UnityEngine.WaitUntil(() => bombExploded && bombGone);

            // This is reached only after both flags are set, which means the bomb has exploded and
            // has been hidden.
            cakeDestructionBomb.Post();
            yield return new WaitForSeconds(postExplosionDelay);

            // Spawn new cake
            cakeLayersAnimator.enabled = true;
            // ExplodeBomb disabled the animator so physics could move the layers, so it is
            // re-enabled before the Spawn trigger.
            cakeLayersAnimator.SetTrigger(CAKE_SPAWN_TRIGGER_HASH);

            for (int i = 0; i < CakeLayers.Length; i++)
            {
                Rigidbody2D rb = CakeLayers[i].GetComponent<Rigidbody2D>();
                // Kinematic bodies ignore gravity and forces, so the layers stay where they are
                // placed. Zeroing velocity and rotation clears what the explosion left behind.
                rb.isKinematic = true;
                rb.velocity = Vector2.zero;
                rb.angularVelocity = 0f;
                rb.rotation = 0f;
                CakeLayers[i].transform.position = originalPositions[i];
            }
        }

        public void ExplodeBomb()
        {
            bombExploded = true;
            // A running animator keeps writing the layer transforms, which would override the
            // physics motion applied below.
            cakeLayersAnimator.enabled = false;

            CakeItem[] cakeItems = FindObjectsOfType<CakeItem>();
            for (int i = 0; i < cakeItems.Length; i++)
            {
                // Toppings are children of a layer's topping parent (see CakeLayer.OnReceiveItem).
                // Unparenting lets them fly independently of the layer.
                cakeItems[i].transform.SetParent(null);
            }

            Vector3 bombPos = bombObject.transform.position;
            List<Transform> destructables = new List<Transform>();
            destructables.AddRange(CakeLayers.Select(layer => layer.transform));
            destructables.AddRange(cakeItems.Select(item => item.transform));

            List<Rigidbody2D> rigidbodies = new List<Rigidbody2D>(destructables.Count);
            destructables.ForEach(t =>
            {
                Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                if (rb == null)
                {
                    rb = t.gameObject.AddComponent<Rigidbody2D>();
                }
                rb.gravityScale = 500f;
                rigidbodies.Add(rb);
            });
            rigidbodies.ForEach(rb =>
            {
                rb.isKinematic = false;
                Vector3 dirAway = rb.transform.position - bombPos;
                // The direction points away from the bomb, with a random sideways term and an
                // upward bias. For a body straight right of the bomb, (1,0,0) plus x 0.3 and y 0.7
                // gives (1.3,0.7). This is then scaled by a random force within explosionForce.
                Vector3 dir = dirAway.normalized + (Vector3.right * Random.Range(-1f, 1f)) + (Vector3.up * Random.Range(0.5f, 1f));
				Vector3 force = dir * Random.Range(explosionForce.MinValue, explosionForce.MaxValue);
                rb.AddForce(force, ForceMode2D.Impulse);
                rb.AddTorque(Random.Range(rotationForce.MinValue, rotationForce.MaxValue));
            });

            // The toppings are removed. Only the layers remain for the routine to reset.
            cakeItems.ToList().ForEach(t => Destroy(t.gameObject));
        }

        public void BombIsGone()
        {
            // Setting this flag is half of what the routine's WaitUntil needs, and hiding the bomb
            // ends its presence in the scene.
            bombGone = true;
            bombObject.SetActive(false);
        }
    }
}
