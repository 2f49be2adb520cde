/*
 * Runs a round of the trash-sorting game. BeginGame resets the pipes, the shared finger list, the
 * Betamax and the lives, then starts SpawnRoutine, which drops a random item into a random pipe at
 * an interval that shrinks over time. Pick-ups and drops keep OccupiedFingers current, and a drop
 * that leaves every pipe empty forces a spawn. Each lost life lowers lives; at zero, the end-game
 * notification stops spawning and runs EndGameRoutine, which calls EndGame. SelectedItem swaps the
 * active bins.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using RalneLia.MiniGameBase;
using MidaVel.Plugin.Backend;

namespace RalneLia.TrashGame
{
    public class TrashGameController : GameControllerBase
    {
        public const int MAX_LIVES = 3;

        /// <summary>
        /// Static and rebuilt by BeginGame, so pick-ups or drops before the first BeginGame would
        /// hit null; Remove drops only the first matching ID.
        /// </summary>
        public static System.Collections.Generic.List<int> OccupiedFingers;

        [SerializeField] private TrashBinSpawn[] binSpawns = new TrashBinSpawn[5];
        [Header("Object Links")]
        [SerializeField] private TrashGamePipe[] pipes;
        [SerializeField] private GameObjectSet items;
        [SerializeField] private TrashGameIdentity settings;
        [SerializeField] private Betamax betamax;
        [SerializeField] private Transform backgroundTransform;
        [SerializeField] private GameObject endGameExplodeParticles;
        [SerializeField] private GameObject lifeLostParticles;
        [SerializeField] private System.Collections.Generic.List<GameObject> activeBins = new System.Collections.Generic.List<GameObject>();

        [Header("Sound events")]
        [SerializeField] private SoundEvent trashSortCorrect;
        [SerializeField] private SoundEvent trashSortWrong;
        [SerializeField] private SoundEvent trashMiss;
        [SerializeField] private SoundEvent trashGameOver;
        [SerializeField] private SoundEvent trashGameOverHighscoreBeaten;

        private float currentSpawnInterval;
        private float timeCount;
        private float gameStartTimestamp;
        private uint lives;

        protected override void OnEnable()
        {
            base.OnEnable();

            Notifications.Instance.Register("It is Endnsday My Dudes", EndTrashGame);
            Notifications.Instance.Register("Trash Item Picked Up", OnItemPickedUp);
            Notifications.Instance.Register("Trash Item Dropped", OnItemDropped);
            Notifications.Instance.Register("SelectedItem", SelectedItem);
            Notifications.Instance.Register("Trash life lost", OnLifeLost);
            Notifications.Instance.Register("Trash Item Sorted", OnItemSorted);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Notifications.Instance.Unregister("It is Endnsday My Dudes", EndTrashGame);
            Notifications.Instance.Unregister("Trash Item Picked Up", OnItemPickedUp);
            Notifications.Instance.Unregister("Trash Item Dropped", OnItemDropped);
            Notifications.Instance.Unregister("SelectedItem", SelectedItem);
            Notifications.Instance.Unregister("Trash life lost", OnLifeLost);
            Notifications.Instance.Unregister("Trash Item Sorted", OnItemSorted);
        }
        public override void BeginGame()
        {
            base.BeginGame();
            foreach (var pipe in pipes)
                pipe.InitializePipe();

            OccupiedFingers = new System.Collections.Generic.List<int>();

            betamax.Initialize();

            lives = MAX_LIVES;
            Notifications.Instance.Dispatch("Trash update lives", lives);
            gameStartTimestamp = Time.time;

            timeCount = 0;

            // Started by name so StopCoroutine("SpawnRoutine") can stop it; Unity's string
            // overload stops only coroutines started by string.
            StartCoroutine("SpawnRoutine");
        }

        private void EndTrashGame(object payload)
        {
            StopCoroutine("SpawnRoutine");
            StartCoroutine(EndGameRoutine((TrashGameLoseType)payload));
        }

        private IEnumerator EndGameRoutine(TrashGameLoseType loseType)
        {
            if (loseType == TrashGameLoseType.PipeClogged)
            {
                CameraHelper.Shake();
                endGameExplodeParticles.SetActive(true);
                SoundManager.Instance.PlaySound("TrashPipeExplode");
            }

            // The highscore flag is read after this delay; a MiniGameScoreWidget must exist in the
            // scene, or FindObjectOfType returns null.
            yield return new WaitForSeconds(0.5f);
            MiniGameScoreWidget scoreWidget = FindObjectOfType<MiniGameScoreWidget>();
            bool beatHighscore = scoreWidget.IsHighscoreBeaten();

            if (beatHighscore)
            {
                trashGameOverHighscoreBeaten.Post();
            }
            else
            {
                trashGameOver.Post();
            }
            EndGame();
        }
        private void OnItemSorted(object payload)
        {
            bool success = (bool)payload;
            if (success)
            {
                SoundManager.Instance.PlaySound("TrashCorrectSort");
                trashSortCorrect.Post();
            }
            else if (lives > 1)
            {
                // The wrong-sort sound plays only while more than one life remains.
                trashSortWrong.Post();
            }

        }

        private void OnLifeLost(object payload)
        {
            bool byMissPayload;

            // A null payload counts as not a miss; any other payload must be a boxed bool.
            if (payload == null)
            {
                byMissPayload = false;
            }
            else
            {
                byMissPayload = (bool)payload;
            }

            if (byMissPayload && lives > 1)
            {
                trashMiss.Post();
            }
            // lives is unsigned, so the check below amounts to lives == 0: going from 1 to 0 ends
            // the game with OutOfBattery.
            lives--;

            Notifications.Instance.Dispatch("Trash update lives", lives);
            lifeLostParticles.SetActive(true);
            SoundManager.Instance.PlaySound("TrashLoseLife");

            if (lives <= 0)
            {
                Notifications.Instance.Dispatch("It is Endnsday My Dudes", TrashGameLoseType.OutOfBattery);
            }
        }

        private void SelectedItem(object payload)
        {
            if (payload is TrashGameShopItemData)
            {
                TrashGameShopItemData bin = payload as TrashGameShopItemData;
                RemoveExistingBins();
                SpawnBins(bin.itemSet.items);
            }
        }

        private void SpawnBins(GameObject[] bins)
        {
            foreach (var binObj in bins)
            {
                TrashItemReceiver receiver = binObj.GetComponentInChildren<TrashItemReceiver>();
                if (receiver == null)
                {
                    Debug.LogError("Bins must have a TrashItemReceiver attached to them");
                    continue;
                }

                // Prefabs whose receiver type has no spawn point are skipped; when several points
                // share a type the first wins, so prefabs of one type land on the same spot.
                if (!binSpawns.Any(spawn => spawn.BinType == receiver.BinType))
                {
                    continue;
                }

                var location = binSpawns.First(spawn => spawn.BinType == receiver.BinType).transform.position;
                SpawnBin(location, binObj);
            }
        }

        private void SpawnBin(Vector3 location, GameObject bin)
        {
            // Each bin is tracked in activeBins so RemoveExistingBins can destroy it on the next
            // selection.
            var obj = Instantiate(bin, location, Quaternion.identity, backgroundTransform);
            activeBins.Add(obj);
        }

        private void RemoveExistingBins()
        {
            // Walks backward so RemoveAt never shifts an entry not yet visited.
            for (int i = activeBins.Count - 1; i >= 0; i--)
            {
                Destroy(activeBins[i]);
                activeBins.RemoveAt(i);
            }
        }

        private void OnItemPickedUp(object payload)
        {
            var data = (TrashItem.ItemPickupData)payload;
            OccupiedFingers.Add(data.FingerID);
        }

        private void OnItemDropped(object payload)
        {
            var data = (TrashItem.ItemPickupData)payload;
            OccupiedFingers.Remove(data.FingerID);

            // With every pipe empty, SpawnItemQuick spawns at once and restarts SpawnRoutine, so
            // the next wait starts fresh.
            if (pipes.All(p => p.IsEmpty))
                SpawnItemQuick();
        }


        private float CalculateSpawnInterval()
        {
            // Trace with defaults 3, 0.5, 300 and a linear curve: timeCount 0 gives 3 s, 150 gives
            // 1.75 s, and 300 or more gives 0.5 s.
            return Mathf.Lerp(settings.initialInterval, settings.minInterval, settings.spawnIntervalOverTime.Evaluate(timeCount / settings.minIntervalTimeAmount));
        }

        private IEnumerator SpawnRoutine()
        {
            while (true)
            {
                float spawnInterval = CalculateSpawnInterval();
                // timeCount counts scheduled intervals before each wait, not real time, and keeps
                // what a restarted routine had already added.
                timeCount += spawnInterval;
                yield return new WaitForSeconds(spawnInterval);
                SpawnItem();
            }
        }

        private void SpawnItem()
        {
            // Random.Range with ints excludes its maximum; both arrays must be non-empty.
            var item = items.items[Random.Range(0, items.items.Length)].GetComponent<TrashItem>();
            int pipe = Random.Range(0, pipes.Length);
            pipes[pipe].SpawnItem(item);
        }

        private void SpawnItemQuick()
        {
            StopCoroutine("SpawnRoutine");
            SpawnItem();
            StartCoroutine("SpawnRoutine");
        }
    }
}
