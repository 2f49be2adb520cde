/*
 * Tower side whose animation stays off until Populate rolls below the tower-side curve's
 * probability. That roll enables the animator and the animated object. SetSize is a no-op, so the
 * side ignores the space it is given.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class AnimateableTowerSide : TowerSide, IExtendedElement
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject animatedObject;

        [SerializeField]
        private AnimationSettings animationSettings;

        private void Awake()
        {
            animator.enabled = false;
            animatedObject.SetActive(false);
        }

        public void Populate()
        {
            var random = UnityEngine.Random.value;
            if (random < this.animationSettings.TowerSideAnimations.GetProbability())
            {
                // A successful roll resets the tick on the curve stored in the shared settings
                // asset.
                this.animationSettings.TowerSideAnimations.SetTick(0);
                animator.enabled = true;
                animatedObject.SetActive(true);
            }
        }

        public void SetSize(Bounds space)
        {
        }
    }
}
