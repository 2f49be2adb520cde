/*
 * Represents one tower layer: a sprite whose renderer bounds define its footprint, placed beside
 * the previous block and trimmed against it when dropped. InitializeBlock copies the previous
 * block's size and places this block one layer higher at the right or left screen edge.
 * FinalizeBlock compares horizontal bounds with the previous block. It cuts off any overhang and
 * spawns it as a falling piece, or marks a perfect hit. It then adds particles and decorations and
 * returns game over, perfect hit and accuracy. All size and position math reads
 * wallRenderer.bounds, so the wall renderer's size and transform decide every result.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class BuildingBlock : MonoBehaviour
    {
        [Header("Object Links")]
        [SerializeField]
        private BuildingBlockDecorator decorator;
        [SerializeField]
        private SpriteRenderer wallRenderer;
        [SerializeField]
        private SpriteRenderer fallingBlockPrefab;
        [SerializeField]
        private GameObject placementParticles;
        [SerializeField]
        private GameObject perfectHitParticles;

        [Header("Settings")]
        [SerializeField]
        private TowerBuildingGameIdentity settings;

        private Vector2 originalSize;

        public void InitializeBlock(Bounds previousBlockBounds, int dir)
        {
            // The new block starts with the same width and height as the block below it.
            wallRenderer.size = previousBlockBounds.size;
            if (dir > 0)
            {
                // The block rests on top of the previous one, with its center pulled in from the
                // screen edge by half the previous width. For example, a previous center y of 2
                // and half-heights of 0.5 each give y = 3.
                transform.position = CameraHelper.RightCenter.With(y: previousBlockBounds.center.y, z: 0f) +
                                    Vector3.up * (previousBlockBounds.extents.y + GetBounds().extents.y) +
                                    Vector3.left * previousBlockBounds.extents.x;
            }
            else
            {
                transform.position = CameraHelper.LeftCenter.With(y: previousBlockBounds.center.y, z: 0f) +
                                    Vector3.up * (previousBlockBounds.extents.y + GetBounds().extents.y) +
                                    Vector3.right * previousBlockBounds.extents.x;
            }
            decorator.Initialize();
        }

        public BlockFinalizationData FinalizeBlock(BuildingBlock previousBlock)
        {
            SoundManager.Instance.PlaySound("tower1");

            var bounds = GetBounds();

            var previousBounds = previousBlock.GetBounds();

            // Out of bounds means the two blocks have no horizontal overlap at all.
            var isOutOfBounds = bounds.max.x < previousBounds.min.x || bounds.min.x > previousBounds.max.x;

            // This is the signed offset of the left edges. For example, a previous min x of 0, a
            // current min x of 0.3 and a width of 2 give a shrink of 0.3 and a new width of 1.7.
            var difference = bounds.min.x - previousBounds.min.x;
            var sizeToShrink = Mathf.Abs(difference);

            var newBlockSize = isOutOfBounds ? wallRenderer.size : new Vector2(bounds.size.x - sizeToShrink, wallRenderer.size.y);

            var newBlockTooSmall = newBlockSize.x < settings.MinimumSize;

            var shouldTriggerGameOver = isOutOfBounds || newBlockTooSmall;

            var perfectHit = false;

            // Accuracy is the kept width over the dropped width, e.g. 1.7 / 2 = 0.85.
            var accuracy = newBlockSize.x / bounds.size.x;

            if (shouldTriggerGameOver && isOutOfBounds)
            {
                // On a full miss, the falling piece is the whole block width, signed by the side
                // it missed on.
                difference = bounds.size.x * Mathf.Sign(difference);
            }

            // Offsets above OvershootThreshold trim the block. Offsets between the two thresholds
            // leave it untouched and count as neither trimmed nor perfect.
            if (sizeToShrink > settings.OvershootThreshold)
            {
                wallRenderer.size = newBlockSize;
                if (previousBounds.min.x > bounds.min.x)
                {
                    // An overhang on the left aligns the left edge with the previous block;
                    // otherwise the right edges are aligned.
                    transform.position = transform.position.With(x: previousBounds.min.x + wallRenderer.bounds.extents.x);
                }
                else
                {
                    transform.position = transform.position.With(x: previousBounds.max.x - wallRenderer.bounds.extents.x);
                }
                SpawnFallingBlock(difference);
            }
            else if (sizeToShrink < settings.PerfectFitThreshold)
            {
                perfectHit = true;
                SoundManager.Instance.PlaySound("tower3");
                Debug.Log("Spawning perfect hit particles now!");
                var particleEffect = Instantiate(perfectHitParticles, transform.position, Quaternion.identity, transform).GetComponent<ParticleSystem>();
                var shape = particleEffect.shape;
                var oldValue = shape.scale.x;
                // Scales the emitter width to the block width, e.g. a shape scale of 2 and a block
                // of 1.7 give a ratio of 0.85 and a scale of 1.7.
                var ratio = newBlockSize.x / oldValue;
                shape.scale = shape.scale.With(x: oldValue * ratio);
                var childParticles = particleEffect.GetComponentInChildren<ParticleSystem>();
                var particleMain = childParticles.main;
                var startSizeX = particleMain.startSizeX;
                startSizeX.constant = startSizeX.constant * ratio;
            }

            // Every drop that overlaps gets placement particles at the block's bottom edge,
            // including one that ends the game for being too small.
            if (!isOutOfBounds)
            {
                Debug.Log("Spawning placement particles now!");
                var particles = Instantiate(placementParticles,
                    transform.position.With(y: bounds.min.y),
                    Quaternion.identity, transform).GetComponent<ParticleSystem>();
                var shape = particles.shape;
                var startRadius = shape.radius;
                // The radius becomes half the block width, e.g. radius 1 and a width of 1.7 give
                // 0.85.
                var ratio = newBlockSize.x / (startRadius * 2f);
                shape.radius = startRadius * ratio;

                // The first child emitter is given the same radius, so both effects span the
                // block.
                var particles2 = particles.transform.GetChild(0).GetComponent<ParticleSystem>();
                var shape2 = particles2.shape;
                shape2.radius = shape.radius;

                CameraHelper.Shake(0.1f, 0.175f);
            }

            // Decorations are only added to blocks that stay in the tower.
            if (!shouldTriggerGameOver)
            {
                decorator.RandomizeDecorations(this);
            }

            var result = new BlockFinalizationData
            {
                GameOver = shouldTriggerGameOver,
                PerfectHit = perfectHit,
                Accuracy = accuracy
            };

            // Runs after the result is built. A missed block is hidden and its size zeroed, so its
            // bounds no longer span any width.
            if (shouldTriggerGameOver && isOutOfBounds)
            {
                wallRenderer.enabled = false;
                wallRenderer.size = Vector2.zero;
            }

            return result;
        }

        /// <summary>
        /// Switches to simple draw mode at unit scale so the sprite shows at its own size, and
        /// re-enables a renderer that a miss may have hidden.
        /// </summary>
        internal void SetFinalSprite(Sprite finalBlockSprite)
        {
            wallRenderer.sprite = finalBlockSprite;
            wallRenderer.drawMode = SpriteDrawMode.Simple;
            wallRenderer.transform.localScale = Vector3.one;

            wallRenderer.enabled = true;

        }

        private void SpawnFallingBlock(float difference)
        {
            SoundManager.Instance.PlaySound("tower2");
            var xPosition = 0f;
            // The piece is centered half its width beyond the trimmed edge, e.g. a difference of
            // -0.4 puts it 0.2 left of the new min x.
            if (difference < 0)
            {
                xPosition = wallRenderer.bounds.min.x + (difference / 2);
            }
            else
            {
                xPosition = wallRenderer.bounds.max.x + (difference / 2);
            }

            var position = new Vector3(xPosition, wallRenderer.transform.position.y, wallRenderer.transform.position.z);

            // It is parented to the wall's parent, not the block, so it falls independently of the
            // block.
            var newFallingBlock = Instantiate(fallingBlockPrefab, position, Quaternion.identity, wallRenderer.transform.parent);
            newFallingBlock.sprite = wallRenderer.sprite;
            var rigidBody = newFallingBlock.GetComponent<Rigidbody2D>();
            newFallingBlock.size = new Vector2(difference, wallRenderer.size.y);
            // The piece moves sideways at twice the game speed, toward the side it was cut from.
            rigidBody.velocity = new Vector2((settings.Speed * 2) * Mathf.Sign(difference), 0f);

            // Falling pieces remove themselves after two seconds.
            Destroy(newFallingBlock.gameObject, 2f);
        }

        public float GetWidth()
        {
            return GetBounds().size.x;
        }

        public Bounds GetBounds()
        {
            return wallRenderer.bounds;
        }

        /// <summary>
        /// Result of FinalizeBlock, which the caller reads to continue or end the game.
        /// </summary>
        public struct BlockFinalizationData
        {
            public bool GameOver;
            public bool PerfectHit;
            public float Accuracy;
        }
    }
}
