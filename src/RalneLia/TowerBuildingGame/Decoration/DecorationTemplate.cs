using MidaVel.GameTemplate.Probablity;
using System.Linq;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
#if DUPLICATE // TemplateTypes.cs holds the enum, with NONE
    public enum TemplateTypes
    {
        /// <summary>
        /// To which the decorationTemplate encapsulation should follow
        /// </summary>
        Wall,
        LeftSide,
        RightSide,
        WallOverlay
    }
#endif

    public abstract class DecorationTemplate : MonoBehaviour
    {
        [SerializeField] [EnumFlag] Themes Theme;
        [SerializeField] public TemplateTypes templateType;

        [SerializeField]
        public ProbabilityCurve DecorationTemplateSpawnCurve;

        [SerializeField] protected DecorationCollider decorationCollider;


        [SerializeField] private DecorationCollider.FacilitatorTypes NeededFacilitator;
        [SerializeField] private FacilitatorMethods facilitatorRequirements;

        [System.Serializable]
        private enum FacilitatorMethods
        {
            NONE,
            Touching,
            Encapsulated,
            BottomTouching
        }

        protected float rand => Random.value;

        public abstract void Populate(Bounds space);

        public bool IsCorrectTheme(Themes theme)
        {
            // Theme is a flag set, so one template can belong to several themes.
            return Extentions.Contains(Theme, theme);
        }

        /// <summary>
        /// The theory of Decoration requirements:
        /// left  + right side   => default 
        /// Facilitator          => does it need one
        /// decoration touching  => doesn't allow touching decoration bounds: wall or edges
        /// </summary>
        /// <param name="wallspace"></param>
        /// <param name="colliders">The colliders already placed on the tower</param>
        public virtual bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
        {
            // Only WallCollider templates are tested against wall colliders. Every other type,
            // including WallAndSide, is tested against side colliders.
            var relevantColliders = decorationCollider.ColliderType == DecorationCollider.ColliderTypes.WallCollider ? colliders.wallColliders : colliders.sideColliders;

            // The test uses the template's current collider position, so the template must already
            // be placed where it would decorate. The wallspace argument is not used in this check.
            bool overlapsColliders = relevantColliders
                                            .Any(o => o.collider.bounds.Intersects(this.decorationCollider.collider.bounds));

            if (overlapsColliders)
            {
                return false;
            }

            if (NeededFacilitator != DecorationCollider.FacilitatorTypes.NONE)
            {
                if(facilitatorRequirements == FacilitatorMethods.Encapsulated)
                {
                    var relevantFacilitators = colliders.facilitators
                                .Any(o => o.collider.bounds.Contains(decorationCollider.collider.bounds.min) && o.collider.bounds.Contains(decorationCollider.collider.bounds.max));

                    if (!relevantFacilitators)
                    {
                        return false;
                    }
                }
                else if (facilitatorRequirements == FacilitatorMethods.Touching)
                {
                    var relevantFacilitators = colliders.facilitators
                                .Any(o => o.collider.bounds.Intersects(decorationCollider.collider.bounds));

                    if (!relevantFacilitators)
                    {
                        return false;
                    }
                }
                else if (facilitatorRequirements == FacilitatorMethods.BottomTouching)
                {
                    // The two bottom corners may be covered by different facilitators. For
                    // example, one facilitator under the left corner and another under the right
                    // corner is enough.
                    var minBounds = this.decorationCollider.collider.bounds.min;
                    var maxXminYZ = new Vector3(this.decorationCollider.collider.bounds.max.x, this.decorationCollider.collider.bounds.min.y, this.decorationCollider.collider.bounds.min.z);

                    bool leftCovered = false; // check the left part of the bound is encapsulated
                    bool rightCovered = false; // same for the right
                    foreach (var facillitator in colliders.facilitators)
                    {
                        if (!leftCovered) leftCovered = facillitator.collider.bounds.Contains(minBounds);
                        if (!rightCovered) rightCovered = facillitator.collider.bounds.Contains(maxXminYZ);

                        if (leftCovered && rightCovered)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

                // NONE, or a needed facilitator with method NONE, accepts any template that has no
                // overlap.
                return true;
        }
    }
}
