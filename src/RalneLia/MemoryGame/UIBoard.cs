/*
 * Builds the memory game board. It stores the identity sent with each "PrepareNewGame"
 * notification, sizes a box collider to fit the camera view, lays out one card per sprite in a
 * grid inside that collider, then flies the cards in from above in random order. Border and card
 * spacing come from that identity, so MakeBoard needs a PrepareNewGame notification to have
 * arrived while the board was enabled. The card prefab stays inactive except while it is being
 * cloned.
 */
using RalneLia;
using RalneLia.MemoryGame;
using RalneLia.MiniGameBase;
using MelviVik.Plugin.MainApplication;
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalneLia.MemoryGame
{
    public class UIBoard : MonoBehaviour
    {
        [SerializeField] private BackgroundGameCamera gameCamera;
        [SerializeField] private BoxCollider2D boardCollider;
        [SerializeField] private MemoryCardItem cardPrefab;
        [SerializeField] private Transform gridParent;

        private MemoryGameIdentity identity;

        private void Awake()
        {
            if (gameCamera == null)
                gameCamera = FindObjectOfType<BackgroundGameCamera>();

            cardPrefab.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            Notifications.Instance.Register("PrepareNewGame", OnPrepareNewGame);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("PrepareNewGame", OnPrepareNewGame);
        }

        private void OnPrepareNewGame(object payload)
        {
            identity = MiniGameController.GetIdentityFromPayload<MemoryGameIdentity>(payload);
        }

        /// <summary>
        /// Fits the grid's aspect ratio into the camera area minus the border. Example: a 4x3 grid
        /// (ratio 1.33) in a 10x8 usable area (ratio 1.25) is the wider of the two, so width is 10
        /// and height is 10 / 1.33 = 7.5.
        /// </summary>
        private void SetBoardColliderSize(BoardSize boardSize)
        {
            float gridRatio = boardSize.width / (float)boardSize.height;
            float targetRatio = (gameCamera.CameraWidth - identity.BoardBorder.x) / (gameCamera.CameraHeight - identity.BoardBorder.y);
            float width;
            float height;

            if (gridRatio > targetRatio)
            {
                width = (gameCamera.CameraWidth - identity.BoardBorder.x);
                height = width / gridRatio;
            }
            else
            {
                height = (gameCamera.CameraHeight - identity.BoardBorder.y);
                width = height * gridRatio;
            }
            boardCollider.size = new Vector2(width, height);
        }

        public void MakeBoard(BoardSize boardSize, Sprite[] sprites, Sprite backgroundSprite)
        {
            // sprites must hold exactly width times height entries, because the loops below read
            // one per card.
            if (sprites.Length != (boardSize.width * boardSize.height))
            {
                Debug.LogError("sprites array does not match board size");
            }

            // Enabled so that the bounds read below reflect the new size; it is disabled again
            // once every card is placed.
            boardCollider.enabled = true;
            SetBoardColliderSize(boardSize);

            cardPrefab.gameObject.SetActive(true);

            // In play mode old cards are destroyed at the end of the frame; in the editor they are
            // removed at once. Copying the children into a list first means the hierarchy is not
            // walked while it changes.
            Action<Transform> destroy = Application.isPlaying ? (t) => Destroy(t.gameObject) : new Action<Transform>((t) => DestroyImmediate(t.gameObject));
            gridParent.Cast<Transform>().ToList().ForEach(t => destroy(t));

            Bounds area = boardCollider.bounds;
            // Each cell gets an equal share of the area left after the gaps. Example: width 10, 4
            // columns and spacing 0.2 gives (10 - 0.6) / 4 = 2.35.
            Vector2 size = new Vector2((area.size.x - ((boardSize.width - 1) * identity.CardSpacing.x)) / boardSize.width, (area.size.y - ((boardSize.height - 1) * identity.CardSpacing.y)) / boardSize.height);
            float xPos = area.min.x + size.x / 2;
            float yPos = area.min.y + size.y / 2;

            int spriteIndex = 0;
            var allCards = new List<MemoryCardItem>();

            // The outer loop walks columns left to right and the inner loop walks rows bottom to
            // top, so sprite i lands in column i / height, row i % height.
            for (int x = 0; x < boardSize.width; x++)
            {
                for (int y = 0; y < boardSize.height; y++)
                {
                    MemoryCardItem card = Instantiate(cardPrefab, gridParent);
                    allCards.Add(card);

                    Transform cardTransform = card.transform;
                    cardTransform.name = "row: " + x + ", column:" + y;
                    cardTransform.position = new Vector3(xPos, yPos, 0);
                    // Scale is cell size divided by the card collider's size, so a 1-unit card in
                    // a 2.35-unit cell gets scale 2.35.
                    cardTransform.localScale = ScaleSprite(size, card.collider.bounds);
                    card.InitCard(identity, spriteIndex, sprites[spriteIndex], backgroundSprite);
                    spriteIndex = spriteIndex + 1;
                    yPos += (size.y + identity.CardSpacing.y);
                }
                xPos = xPos + (size.x + identity.CardSpacing.x);
                yPos = area.min.y + size.y / 2;
            }
            cardPrefab.gameObject.SetActive(false);
            boardCollider.enabled = false;
            StartCoroutine(PlayCardFlyingInAnimation(allCards));
        }

        /// <summary>
        /// The cards' grid positions become their targets. Each card, taken in random order, is
        /// moved to a start point above the board and then flown in, one every 0.05 seconds. Later
        /// cards get a higher sorting order, so they draw over earlier ones.
        /// </summary>
        IEnumerator PlayCardFlyingInAnimation(List<MemoryCardItem> allCards)
        {
            SoundManager.Instance.PlaySound("memmory_shuffle_cards");
            var animations = new List<KeyValuePair<MemoryCardItem, BaseAnimation>>();
            int sort = 0;
            foreach (var card in allCards.OrderBy(_ => UnityEngine.Random.value))
            {
                Vector3 target = card.transform.position;

                // Start height is measured from the world origin: half the camera height plus 2.5
                // to 4.5 units. The horizontal offset is a whole number from -4 to 5, because the
                // integer Range excludes its maximum and left points along negative x.
                Vector3 randomBuffer = Vector3.zero + Vector3.up * gameCamera.CameraHeight * 0.5f + Vector3.up * 2.5f + UnityEngine.Random.value * 2 * Vector3.up;
                randomBuffer += Vector3.left * UnityEngine.Random.Range(-5, 5);
                card.transform.position = randomBuffer;
                card.SetSortingOrder(++sort);
                var flyIn = new AnimateTo(target, card.flyingAnimateable, "Animations/MemoryGame/FlyingIn") { animationCurve = UnityHelpers.CreateCurve(UnityHelpers.CurveType.ExponentialEaseOut, 0, 0, 1f, 1f) };
                animations.Add(new KeyValuePair<MemoryCardItem, BaseAnimation>(card, flyIn));
            }
            foreach (var animation in animations)
            {
                animation.Key.FlyIn();
                animation.Value.Play(this);
                yield return new WaitForSeconds(0.05f);
            }
            yield break;
        }

        private Vector2 ScaleSprite(Vector2 size, Bounds boundsSize)
        {
            return new Vector2(
                size.x / boundsSize.size.x,
                size.y / boundsSize.size.y
            );
        }
    }
}
