/*
 * Runs the tower-stacking round. BeginPlayNewGame spawns a block above the base and slides it back
 * and forth. Each tap not over the UI, at most once per cooldown, stops the slide and finalizes
 * the block against the one below it. A finishing placement caps the tower with a themed sprite
 * and announces TowerGameOver; any other placement spawns the next block one block higher, raises
 * the slide speed and announces PerfectHit and NewBlockSpawned. The round itself ends only when
 * GameOverBottomReached arrives after the post-game scroll, and RestartGame destroys the spawned
 * blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class TowerBuildingGameController : GameControllerBase
    {
        /// <summary>
        /// Fetched from the game data on every access, so the running slide reads the speed raised
        /// through it.
        /// </summary>
        private TowerBuildingGameIdentity settings => gameModel.GameData.GetQualifiedGameIdentity<TowerBuildingGameIdentity>();

        [Header("Object Links")]
        [SerializeField] private BuildingBlock buildingBlockPrefab;
        [SerializeField] private Sprite WoodFinalSprite;
        [SerializeField] private Sprite CastleFinalSprite;
        [SerializeField] private Sprite pinkFinalSprite;
        
        [SerializeField] private Sprite defaultFinalSprite;

        [Header("Sound events")]
        [SerializeField] private SoundEvent towerBlockPlacedPerfect;
        [SerializeField] private SoundEvent towerBlockPlacedMiss;
        [SerializeField] private SoundEvent towerGameOver;
        [SerializeField] private SoundEvent towerGameOverHighscoreBeaten;
        [SerializeField] private SoundEvent towerPreGameTowerSelection;
        [SerializeField, ConstStringPicker(typeof(SoundNames.Sounds))] private string towerFinishedSFX;

        /// <summary>
        /// True for BlockPlacementCooldown seconds after each placement, during which taps are
        /// ignored.
        /// </summary>
        private bool placementCooldown;


        /// <summary>
        /// Every block spawned this round, including the one still sliding, so a reset can destroy
        /// them all.
        /// </summary>
        private List<BuildingBlock> placedBlocks = new List<BuildingBlock>();
        private BuildingBlock currentBlock;
        private BuildingBlock previousBlock;
        /// <summary>
        /// Holds the current slide; StopBlockMovement stops whatever this refers to.
        /// </summary>
        private IEnumerator blockMovementRoutine;
        
        private bool gameOver;
        /// <summary>
        /// Direction passed to the next spawned block; reset to 1 at the start of each game.
        /// </summary>
        private int blockDirection = 1;

        protected override void OnEnable()
        {
            base.OnEnable();
            Notifications.Instance.Register("BeginPlayNewGame", StartGame);
            Notifications.Instance.Register("GameOverBottomReached", BottomReached);
            Notifications.Instance.Register("RestartGame", ResetTowerGame);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Notifications.Instance.Unregister("BeginPlayNewGame", StartGame);
            Notifications.Instance.Unregister("GameOverBottomReached", BottomReached);
            Notifications.Instance.Unregister("RestartGame", ResetTowerGame);

        }

        protected override Action ShopOpenedAction => towerPreGameTowerSelection.Post;

        private void ResetTowerGame(object payload = null)
        {
            // Announced first, then the blocks are destroyed; the null check skips blocks already
            // destroyed.
            Notifications.Instance.Dispatch("Resetting tower game");
            foreach (var block in placedBlocks)
            {
                if (block != null)
                {
                    Destroy(block.gameObject);
                }
            }

            placedBlocks.Clear();
            gameOver = false;
        }
        
        private void StartGame(object payload = null)
        {
            blockDirection = 1;
            
            // The base's starting block acts as the first previous block, so the first block is
            // sized and checked against it.
            previousBlock = TowerBase.Block;
            currentBlock = SpawnBuildingBlock(TowerBase.Bounds);
            // Slide origin is the block's own position with x at the base center, so it swings
            // symmetrically about the tower's middle.
            StartBlockMovement(currentBlock.transform, currentBlock.transform.position.With(x: TowerBase.Bounds.center.x));

            Notifications.Instance.Dispatch("NewGameStarted", this);
        }

        public BuildingBlock GetCurrentBlock()
        {
            return currentBlock;
        }
        
        public void FingerDown()
        {
            if (gameOver)
            {
                Debug.Log("sry u lost. also u are adopted");
                return;
            }

            //place it!!
            if (currentBlock != null && !placementCooldown)
            {
                PlaceBuildingBlock();
                placementCooldown = true;
                CoroutineRunner.ExecuteAfter(() => placementCooldown = false, settings.BlockPlacementCooldown);
            }
        }

        public BuildingBlock SpawnBuildingBlock(Bounds previousBlockBounds)
        {
            var go = Instantiate(buildingBlockPrefab, transform, true);
            // The block gets the current direction and only then is the direction updated for the
            // following spawn: with Alternating, blocks get 1, -1, 1 and so on.
            go.InitializeBlock(previousBlockBounds, blockDirection);
            SetBlockSpawnDirection();
            
            placedBlocks.Add(go);
            return go;
        }

        private void SetBlockSpawnDirection()
        {
            switch (settings.SpawnMode)
            {
                case TowerBuildingGameIdentity.BlockSpawnMode.Alternating:
                    blockDirection *= -1;
                    break;
                case TowerBuildingGameIdentity.BlockSpawnMode.Random:
                    // Random picks each side with equal chance; modes not listed leave the
                    // direction unchanged.
                    blockDirection = UnityEngine.Random.Range(-1f, 1f) > 0f ? 1 : -1;
                    break;
            }
        }

        public void PlaceBuildingBlock()
        {
            StopBlockMovement();
            
            // The result carries GameOver, PerfectHit and Accuracy, which decide everything below.
            var blockFinalizationData = currentBlock.FinalizeBlock(previousBlock);

            gameOver = blockFinalizationData.GameOver;
            // Sent for every placement, the finishing one included, before the game-over branch.
            Notifications.Instance.Dispatch("NewBlockPlacedOnTower", currentBlock);
            if (gameOver)
            {
                currentBlock.SetFinalSprite(GetFinalBlockSprite());
                // Sets the final block directly on the previous one: e.g. previous center at y 4
                // with both half-heights 0.5 puts it at y 5.
                currentBlock.transform.position = previousBlock.transform.position + Vector3.up * (previousBlock.GetBounds().extents.y + currentBlock.GetBounds().extents.y);
                Notifications.Instance.Dispatch("TowerGameOver");
                SoundManager.Instance.PlaySound(towerFinishedSFX);
                Notifications.Instance.Dispatch("move camera to position", currentBlock.transform.position.y);
                Debug.Log("You lost the game. Boo-hoo.");
                return;
            }

            previousBlock = currentBlock;

            // The next block is sized from the bounds of the one just placed.
            currentBlock = SpawnBuildingBlock(previousBlock.GetBounds());

            settings.IncreaseSpeed();
            // New origin is one previous-block height above the previous block, centered on the
            // base's x.
            StartBlockMovement(
                currentBlock.transform,
                previousBlock.transform.position.With(x: TowerBase.Bounds.center.x) +
                Vector3.up * previousBlock.GetBounds().size.y);

            // PerfectHit goes out before NewBlockSpawned, so the lift can have its perfect-hit
            // animation queued when it moves; the miss sound plays only for non-perfect hits with
            // accuracy at or below 0.5.
            if (blockFinalizationData.PerfectHit)
            {
                Notifications.Instance.Dispatch("PerfectHit");
                towerBlockPlacedPerfect.Post();
            }
            else if (blockFinalizationData.Accuracy <= 0.5f)
            {
                towerBlockPlacedMiss.Post();
            }


            Notifications.Instance.Dispatch("NewBlockSpawned", currentBlock);
        }

        private Sprite GetFinalBlockSprite()
        {
            if (DecorationController.Instance.CurrentTheme == Themes.WoodTower) return WoodFinalSprite;
            if (DecorationController.Instance.CurrentTheme == Themes.CastleTower) return CastleFinalSprite;
            if (DecorationController.Instance.CurrentTheme == Themes.PinkHouse) return pinkFinalSprite;
            if (DecorationController.Instance.CurrentTheme == Themes.DefaultTower) return defaultFinalSprite;
            // Themes without a matching sprite yield null.
            Debug.LogError("no final block sprite for this theme");
            return null;

        }

        private void StartBlockMovement(Transform blockTransform, Vector3 origin)
        {
            blockMovementRoutine = BlockMovement(blockTransform, origin);
            StartCoroutine(blockMovementRoutine);
        }
        private void StopBlockMovement()
        {
            StopCoroutine(blockMovementRoutine);
        }
        private IEnumerator BlockMovement(Transform blockTransform, Vector3 origin)
        {
            while (true)
            {
                // While the block is missing the routine waits a frame at a time instead of
                // ending.
                if (blockTransform == null)
                {
                    yield return null;
                    continue;
                }

                var start = blockTransform.position;
                // Target is the start mirrored through the origin: origin x 0 and start x 3 give
                // target -3, and the next pass goes back from -3 to 3.
                var target = origin - (start - origin);
                // One pass takes about 1 / Speed seconds, with settings.Speed read every frame.
                for (float t = 0f; t < 1f; t += Time.deltaTime * settings.Speed)
                {
                    var s = settings.blockSlideCurve.Evaluate(t);
                    if (blockTransform != null)
                    {
                        blockTransform.position = Vector3.Lerp(start, target, s);
                    }

                    yield return null;
                }

                blockTransform.position = target;
            }
        }

        private void BottomReached(object payload)
        {
            StartCoroutine(GameoverRoutine());
            
        }

        IEnumerator GameoverRoutine()
        {
            // Short pause after the bottom is reached before ending the game.
            yield return new WaitForSeconds(0.5f);
            
            EndGame(null, false,  () =>
            {
                var scoreWidget = FindObjectOfType<MiniGameScoreWidget>();
                // Without a score widget in the scene the highscore counts as not beaten.
                var highscoreBeaten = scoreWidget != null && scoreWidget.IsHighscoreBeaten();

                if (highscoreBeaten)
                {
                    towerGameOverHighscoreBeaten.Post();
                }
                else
                {
                    towerGameOver.Post();
                }

            });
        }

        public void ScreenClicked(TouchData touchData)
        {
            // Taps over UI elements are ignored so pressing a button does not also place a block.
            if(!touchData.IsOverUI) 
            {
                FingerDown();     
            }
        }
    }
}
