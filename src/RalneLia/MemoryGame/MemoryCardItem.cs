/*
 * One card of a memory game. It reports its own clicks by index through the shared notification
 * hub, and acts on open, no-match and match broadcasts only when the payload equals its index.
 * Animator state callbacks send back did-open, will-close and did-close events, and entering the
 * match state starts a fly-out move. InitCard must run before any broadcast can concern this card,
 * because the index stays -1 until then.
 */
using System.Collections;
using System.Collections.Generic;
using MelviVik.Plugin.MainApplication;
using Midavel.GameTemplate.Animation;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.MemoryGame
{

    public class MemoryCardItem : MonoBehaviour, IAnimationStateTrigger
    {
        /// <summary>
        /// When set, time runs at a tenth of normal speed during the fly-out wait and is then reset
        /// to 1.
        /// </summary>
        public bool test = false;
        [SerializeField] public Animatable flyingAnimateable;
        [SerializeField] public BoxCollider2D collider;
        [SerializeField] SpriteRenderer cardBackRenderer;
        [SerializeField] SpriteRenderer cardFrontRenderer;
        [SerializeField] SpriteRenderer cardItemRenderer;
        [SerializeField] Animator animator;

        private MemoryGameIdentity identity;
        private int index = -1;

        private void OnEnable()
        {
            // Registering on enable and unregistering on disable means a disabled card drops out
            // of every broadcast.
            Notifications.Instance.Register("memoryGame_openCard", OpenCard);
            Notifications.Instance.Register("memoryGame_CardNoMatch", OnCardNoMatch);
            Notifications.Instance.Register("memoryGame_CardMatched", OnCardMatch);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("memoryGame_openCard", OpenCard);
            Notifications.Instance.Unregister("memoryGame_CardNoMatch", OnCardNoMatch);
            Notifications.Instance.Unregister("memoryGame_CardMatched", OnCardMatch);

        }

        public void InitCard(MemoryGameIdentity identity, int index, Sprite itemSprite, Sprite backgroundSprite)
        {
            this.index = index;
            this.identity = identity;
            cardItemRenderer.sprite = itemSprite;
            cardBackRenderer.sprite = backgroundSprite;
            // The collider takes its size and offset from the back sprite's bounds, so the
            // clickable area follows that sprite even when its pivot is off-center.
            collider.size = cardBackRenderer.sprite.bounds.size;
            collider.offset = cardBackRenderer.sprite.bounds.center;
        }

        public void OnClick()
        {
            Notifications.Instance.Dispatch("memoryGame_CardClicked", index);
        }

        private void OpenCard(object payload)
        {
            // Every card receives every broadcast, so the payload, cast to int, picks out the
            // single card that reacts.
            if ((int)payload != index) return;
            animator.SetTrigger("Open");
            SoundManager.Instance.PlaySound("memmory_turn_1");
        }

        private void OnCardNoMatch(object payload)
        {
            if ((int)payload != index) return;
            animator.SetTrigger("NoMatch");
            SoundManager.Instance.PlaySound("memmory_turn_3");
        }

        private void OnCardMatch(object payload)
        {
            if ((int)payload != index) return;
            animator.SetTrigger("Match");
            //to upper the card
            SetSortingOrder(50);
            SoundManager.Instance.PlaySound("memmory_turn_2");
        }

        /// <summary>
        /// Adds to the current orders instead of setting them, so the three layers keep their
        /// relative order. Calling this twice with 50 raises each one by 100.
        /// </summary>
        internal void SetSortingOrder(int v)
        {
            cardBackRenderer.sortingOrder += v;
            cardFrontRenderer.sortingOrder += v;
            cardItemRenderer.sortingOrder += v;
        }

        #region IAnimationStateTrigger

        public void AnimationStateEnter(string id, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The ids come from animator state behaviours. Entering "open" and "close" reports
            // progress to listeners, while entering "match" chains straight into the fly-out.
            if (id == "open")
            {
                Notifications.Instance.Dispatch("memoryGame_CardDidOpen", index);
            }
            else if (id == "close")
            {
                Notifications.Instance.Dispatch("memoryGame_CardWillClose", index);
            }
            else if (id == "match")
            {
                FlyOut();
            }
        }

        private void FlyOut()
        {
            animator.SetTrigger("FlyOut");
            StartCoroutine(PlayCardFlyingOutAnimation());
        }

        IEnumerator PlayCardFlyingOutAnimation()
        {
            var from = transform.position;
            // The target is 20 world units straight above the card's current position.
            var to = transform.position + Vector3.up * 20;
            var animation = new AnimateTo(
                to,
                flyingAnimateable,
                "Animations/MemoryGame/FlyingOut");
            animation.animationCurve = UnityHelpers.CreateCurve(UnityHelpers.CurveType.ExponentialEaseOut, 0, 0, 1, 1);
            animation.Play(this);
            if (test)
            {
                Time.timeScale = 0.1f;
            }

            // WaitForSeconds counts scaled time. With test on and a time scale of 0.1, this
            // one-second wait lasts about ten real seconds.
            yield return new WaitForSeconds(1);
            if (test)
            {
                Time.timeScale = 1;
            }
        }

        internal void FlyIn()
        {
            animator.SetTrigger("FlyIn");
        }

        public void AnimationStateExit(string id, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Leaving the close state completes the will-close event that was sent on entry.
            if (id == "close")
            {
                Notifications.Instance.Dispatch("memoryGame_CardDidClose", index);
            }

        }

        #endregion
    }
}
