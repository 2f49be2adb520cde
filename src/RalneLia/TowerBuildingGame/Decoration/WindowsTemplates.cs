/*
 * Holds several wall-decoration templates that share one two-call contract. CanDecorate tests
 * whether something fits a given wall space and remembers what it tested. Populate then places
 * that remembered choice, and most templates also dispatch "new decoration collider placed" with
 * the new collider. NewWindowsTemplate and WindowsTemplate check windows against the wall
 * colliders, and OverlayTemplate drops an overlay at a curve-chosen height after only a width
 * check. TowerSideTemplate attaches a TowerSide piece to the left or right wall edge, checked
 * against the side colliders. That piece then stretches its sprite to the space's center and may
 * hang roof or floor props on its mount points.
 */
using UnityEngine;
using MidaVel.GameTemplate.Probablity;
using MidaVel.Plugin.Backend;
using System;
using System.Linq;
using System.Collections.Generic;
using MidaVel.GameTemplate;


namespace RalneLia.TowerBuildingGame.Decoration
{
    #region window

    public class NewWindowsTemplate : DecorationTemplate

    {
        [SerializeField] private ObjectProvider objectProvider;
        private Element selectedItem;
        private Transform parent;
        /// <summary>
        /// Counts CanDecorate calls; its parity decides which calls return false before any item is
        /// created.
        /// </summary>
        private int tempCounter = 0;

        private void Start()
        {
            parent = new GameObject("window template decorations").transform;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
        {
            tempCounter++;

            // only decorate first window row, for now.
            if (tempCounter % 2 == 0) return false;

            // A failed check keeps the item, so the next attempt reuses it rather than
            // instantiating another.
            if (selectedItem == null)
            {
                selectedItem = DecorationController.Instance.Instantiate(objectProvider.GetNextItem(), parent);
            }

            // first try to place it in the X center of wall
            selectedItem.transform.position = wallspace.center;
            const float collisionOffset = 0.1f;
            var localWorldBounds = selectedItem.WorldBounds;

            // Shrinking by 0.1 per axis lets windows touch neighbouring colliders without counting
            // as an overlap.
            var collisionBounds = new Bounds(localWorldBounds.center,
                localWorldBounds.size - Vector3.one * collisionOffset);
            // The item is active only for the overlap test and stays hidden until Populate shows
            // it.
            selectedItem.gameObject.SetActive(true);
            var overlap = colliders.wallColliders.
                Any(o => o.collider.bounds.Intersects(collisionBounds));
            selectedItem.gameObject.SetActive(false);

            // On overlap, the item keeps its x and moves to y = wall top minus 1.005 times its
            // height; for example, top 10 and height 2 give 7.99. The call still reports failure.
            float x = localWorldBounds.center.x;
            float height = localWorldBounds.size.y;

            // Overlappping, try again with a top starting position
            float maxHeight = wallspace.max.y;

            //if the decoration is stuck - should not be necessary, but here, to be safe. 
            Vector3 newPos = new Vector3(x, maxHeight - (height * 1.005f), 0);
            Debug.Log("Bob er tynd");

            // If the object overlaps, try by adjusting hte position
            if (overlap)
            {
                selectedItem.transform.position = newPos;
            }
            Debug.Log("Bob er døende");

            return !overlap;
        }

        /// <summary>
        /// Shows the item from the last successful CanDecorate, announces its collider and clears
        /// the field so the next check instantiates a fresh item.
        /// </summary>
        public override void Populate(Bounds space)
        {
            Debug.Log("Bob er tyndere");
            selectedItem.gameObject.SetActive(true);
            Notifications.Instance.Dispatch("new decoration collider placed", selectedItem.decorationCollider);
            selectedItem = null;
            Debug.Log("Bob er død");
        }
    }
    #endregion window

    #region tower-side

    #region overlay


    /// <summary>
    /// Accepts any space at least minimumSize wide and places one overlay per Populate, with no
    /// collider check and no collider notification.
    /// </summary>
    public class OverlayTemplate : DecorationTemplate
    {
        [SerializeField] private AnimationCurve randomPositionY;
        [SerializeField] private ObjectProvider overlayProvider;
        private Transform parent;
        [SerializeField] private float minimumSize = 1;

        private void Start()
        {
            parent = new GameObject("overlays parent").transform;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
        {
            return wallspace.size.x >= minimumSize;
        }



        public override void Populate(Bounds space)
        {
            var instance = DecorationController.Instance.Instantiate(overlayProvider.GetNextItem(), parent);
            var randY = randomPositionY.Evaluate(rand);
            // Height is a fraction of the space measured from its bottom: min.y 10, size.y 4 and a
            // curve value of 0.25 give y = 11. The x and z coordinates stay at the space's center.
            var newYPos = space.min.y + (space.size.y * randY);
            var centerOrigin = space.center;
            centerOrigin.y = newYPos;
            instance.transform.position = centerOrigin;

            // Extended overlays then fit themselves to the full width of the space.
            if (instance is IExtendedElement extendedElement)
            {
                extendedElement.SetSize(space);
            }
        }
    }

    #endregion overlay

    #region body

    /// <summary>
    /// A side piece placed by TowerSideTemplate; mountPoints lists the PropType markers where roof
    /// and floor props may attach.
    /// </summary>
    public class TowerSide : Element
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField] private PropType[] mountPoints;
        [SerializeField] public ParticleSystem particlesystem;

        public void Populate(Bounds space, TowerSideTemplate.Orientation orientation,
            ProbabilityCurve roofCurve, ProbabilityCurve floorCurve,
            List<DecorationCollider> sideColliders, ObjectProvider roofObjects, ObjectProvider floorObjects)
        {
            // If the element is an extended element, populate it.
            if (this is IExtendedElement extendedElement)
            {
                extendedElement.Populate();
            }

            // Each prop group is tried when a uniform roll in [0, 1] falls below its curve's
            // current probability. A null pool skips that group.
            var roofChance = UnityEngine.Random.Range(0f, 1f) < roofCurve.GetProbability();
            if (roofObjects != null && roofChance)
            {
                this.SpawnProps(roofObjects, roofCurve, sideColliders);
            }

            var floorChance = UnityEngine.Random.Range(0f, 1f) < floorCurve.GetProbability();
            if (floorObjects != null && floorChance)
            {
                this.SpawnProps(floorObjects, floorCurve, sideColliders);
            }

            Notifications.Instance.Dispatch("new decoration collider placed", this.decorationCollider);

            if (spriteRenderer != null)
            {
                // Left pieces keep their left edge and stretch right until they end at the space's
                // center. With min.x 0, width 2 and center 5, the width becomes 5, the shift is
                // 1.5 and the sprite spans 0 to 5.
                if (orientation == TowerSideTemplate.Orientation.Left)
                {
                    var extend = spriteRenderer.bounds.size.x;
                    var wallDistance = space.center.x - spriteRenderer.bounds.min.x;
                    var shift = (wallDistance - extend) * .5f;
                    spriteRenderer.transform.position += new Vector3(shift, 0, 0);
                    spriteRenderer.size = new Vector2()
                    {
                        x = wallDistance,
                        y = spriteRenderer.size.y
                    };
                }
                else
                {
                    // Right pieces, and NONE, mirror this: the right edge stays at max.x and the
                    // left edge moves to the space's center.
                    var extend = spriteRenderer.bounds.size.x;
                    var wallDistance = spriteRenderer.bounds.max.x - space.center.x;
                    var shift = (wallDistance - extend) * .5f;
                    spriteRenderer.transform.position -= new Vector3(shift, 0, 0);
                    spriteRenderer.size = new Vector2()
                    {
                        x = wallDistance,
                        y = spriteRenderer.size.y
                    };
                }
            }
        }

        /// <summary>
        /// Builds candidate pairs from the pool, keeping only elements whose prop type matches some
        /// mount point. Each kept element is paired with a random matching mount.
        /// </summary>
        private void SpawnProps(ObjectProvider objectPool, ProbabilityCurve probabilityCurve,
            List<DecorationCollider> sideColliders)
        {
            // get possible items
            var valids = objectPool.elements.Select(element =>
            {
                // get property type of element
                var elementType = element.GetComponent<PropType>();

                // Find valid mount points
                var mounts = mountPoints.Where(o => o.propType == elementType.propType).ToArray();
                if (mounts.Any())
                {
                    // make a random out of the valid mounts
                    var hnge = mounts[UnityEngine.Random.Range(0, mounts.Length)].transform;

                    return new hd<Element, PropType, Transform>(element, elementType, hnge);
                }

                return null;
            }).Where(o =>
            {
                // Elements with no matching mount were mapped to null and are dropped here.
                if (o == null) return false;

                // get collider
                var worldPoint = o.mount.TransformPoint(o.element.LocalBounds.center);
                // The test box is the element's local bounds moved to the mount's world position.
                // Only the center goes through the mount's transform, so the size is the unscaled
                // local size.
                var bounds = new Bounds(worldPoint, o.element.LocalBounds.size);

                // test for collider
                var overlap = sideColliders.Any(collider => collider.collider.bounds.Intersects(bounds));

                return !overlap;
            }).ToArray();

            if (valids.Any())
            {
                var selected = valids[UnityEngine.Random.Range(0, valids.Length)];
                // Placing a prop resets this curve's tick to 0; the roof and floor curves are
                // reset independently of each other.
                probabilityCurve.SetTick(0);
                SpawnNewPropItem(selected.element, selected.mount);
            }
        }

        //Sets a prop to a mountpoint on the left or right side
        private void SpawnNewPropItem(Element item, Transform mount)
        {
            // Props are parented to the mount and zeroed locally, so they sit exactly on the mount
            // point and move with the side piece.
            var instance = DecorationController.Instance.Instantiate(item, mount);
            instance.transform.localPosition = Vector3.zero;

            if (instance is IExtendedElement extendedElement)
            {
                extendedElement.Populate();
            }
        }
    }

    /// <summary>
    /// Pins one TowerSide to the left or right edge of a wall space and, on Populate, hands it the
    /// prop pools and curves.
    /// </summary>
    public class TowerSideTemplate : DecorationTemplate
    {
        private Transform parent;
        /// <summary>
        /// Cached by CanDecorate so Populate can pass the same side colliders on to the prop
        /// checks.
        /// </summary>
        private List<DecorationCollider> sideColliders;
        [SerializeField] ProbabilityCurve roofCurve;
        [SerializeField] ProbabilityCurve floorCurve;

        [SerializeField] public Orientation orientation;

        [SerializeField] private ObjectProvider sideProvider;
        [SerializeField] private ObjectProvider roofObjectPool;
        [SerializeField] private ObjectProvider floorObjectpool;

        private TowerSide selectedSide;
        [SerializeField] private float randomSpawnPositionSpan;

        [Serializable]
        public enum Orientation
        {
            NONE,
            Left,
            Right
        }

        private void Start()
        {
            parent = new GameObject($"{orientation} side decorations").transform;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
        {
            sideColliders = colliders.sideColliders;

            if (selectedSide == null)
            {
                // The cast requires the provider's items to be TowerSide elements. A failed check
                // keeps the piece for the next attempt.
                selectedSide = (TowerSide)DecorationController.Instance.Instantiate(sideProvider.GetNextItem(), parent, true);
            }

            selectedSide.gameObject.SetActive(true);
            var window = selectedSide.LocalBounds.extents;

            // The y position is the wall top lowered by a random amount up to
            // randomSpawnPositionSpan; max.y 20 and span 3 give a y between 17 and 20.
            var heightSpan = UnityEngine.Random.Range(0, randomSpawnPositionSpan);
            var random = wallspace.max.y - heightSpan;
            Vector3 origin;
            // Any orientation other than Left, including NONE, uses the right edge.
            if (orientation == Orientation.Left)
            {
                origin = new Vector3(wallspace.min.x, random, wallspace.center.z);
            }
            else
            {
                origin = new Vector3(wallspace.max.x, random, wallspace.center.z);
            }

            selectedSide.transform.position = origin;


            // Right pieces are mirrored in x so one prefab serves both sides.
            selectedSide.transform.localScale = orientation == Orientation.Left ? Vector3.one : new Vector3(-1, 1, 1);

            // The piece is active while its collider bounds are read and compared, then stays
            // hidden until Populate.
            var sideBounds = selectedSide.decorationCollider.collider.bounds;


            var overlap = sideColliders.Any(o => o.collider.bounds.Intersects(sideBounds));

            selectedSide.gameObject.SetActive(false);

            // if no overlap, we have a success.
            return !overlap;
        }

        /// <summary>
        /// Must follow a successful CanDecorate, whose cached side colliders it passes on so props
        /// avoid them.
        /// </summary>
        public override void Populate(Bounds space)
        {
            selectedSide.gameObject.SetActive(true);
            selectedSide.Populate(space, orientation, roofCurve, floorCurve, sideColliders, roofObjectPool,
                floorObjectpool);
            selectedSide = null;
        }
    }

    #endregion body

    #endregion tower-side


    /// <summary>
    /// Places one window per Populate, using this template's own decorationCollider as a probe, and
    /// may then add a neighbour on each side.
    /// </summary>
    public class WindowsTemplate : DecorationTemplate
    {
        [SerializeField] private float minimumWindowSpacing;

        [SerializeField] private ProbabilityCurve neighbourWindowsSpawnProbability;

        [SerializeField] private AnimationCurve windowRandomPositionY;

        [SerializeField] private AnimationCurve windowRandomPositionX;

        [SerializeField] private ObjectProvider windowProvider;

        #region logic fields

        private List<DecorationCollider> wallColliders;
        private Transform parent;

        private Element selectedWindow;
        #endregion

        void Start()
        {
            parent = new GameObject("windows decorations").transform;
        }
        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
        {
            this.wallColliders = colliders.wallColliders;
            // Only a prefab is chosen here; nothing is instantiated until Populate.
            this.selectedWindow = this.windowProvider.GetNextItem();
            Bounds windowBounds = this.selectedWindow.LocalBounds;

            // Both offsets come from curves evaluated at rand and move the window away from the
            // space's center.
            var randomX = this.windowRandomPositionX.Evaluate(rand);
            var randomY = this.windowRandomPositionY.Evaluate(rand);

            Vector3 randomizedCenter = wallspace.center;
            randomizedCenter.x += randomX;
            randomizedCenter.y += randomY;

            // The probe is widened by minimumWindowSpacing on both sides, so a window 1 wide with
            // spacing 0.5 gives a probe 2 wide. Spacing is added horizontally only.
            Vector3 totalSize = new Vector3()
            {
                x = windowBounds.size.x + (this.minimumWindowSpacing * 2),
                y = windowBounds.size.y,
                z = windowBounds.size.z,
            };

            // The collider offset is in local space, so the world-space center is converted
            // through this template's transform first.
            this.decorationCollider.collider.offset = this.transform.InverseTransformPoint(randomizedCenter);

            this.decorationCollider.collider.size = totalSize;

            var overlap = colliders.wallColliders
                .Any(o => o.collider.bounds.Intersects(this.decorationCollider.collider.bounds));

            if (overlap)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places the window at the probe's center as left by the last CanDecorate, so no other
        /// check may run between the two calls.
        /// </summary>
        public override void Populate(Bounds space)
        {
            Element instance = DecorationController.Instance.Instantiate(this.selectedWindow, parent, true);
            Vector3 windowCentre = this.decorationCollider.collider.bounds.center;

            instance.transform.position = windowCentre;

            Notifications.Instance.Dispatch("new decoration collider placed", instance.decorationCollider);

            Bounds spawnedBounds = instance.decorationCollider.collider.bounds;

            // The left and right neighbours are rolled independently, the left one first.
            this.PossibleSpawnLeftWindow(space, instance);
            this.PossibleSpawnRightWindow(space, instance);
        }

        private void PossibleSpawnLeftWindow(Bounds space, Element centerWindow)
        {
            // The neighbour is skipped when rand exceeds the neighbour curve's current
            // probability.
            if (rand > this.neighbourWindowsSpawnProbability.GetProbability()) return;

            Bounds windowWorldBounds = centerWindow.WorldBounds;

            Vector3 windowMax = new Vector3()
            {
                x = windowWorldBounds.min.x,
                y = windowWorldBounds.center.y,
                z = windowWorldBounds.center.z,
            };

            Vector3 leftWindowTarget = new Vector3()
            {
                x = space.min.x,
                y = windowWorldBounds.center.y,
                z = windowWorldBounds.center.z,
            };

            Vector3 targetPosition = centerWindow.transform.position;
            // The neighbour aims halfway between the window's left edge and the space's left edge.
            // An edge at 2 and a space min of -4 give x = -1, before fresh curve offsets are
            // added.
            targetPosition.x = (windowMax.x + leftWindowTarget.x) * .5f;

            var randomX = this.windowRandomPositionX.Evaluate(rand);
            var randomY = this.windowRandomPositionY.Evaluate(rand);
            targetPosition.x += randomX;
            targetPosition.y += randomY;

            Element newWindow;
            // Castle and default tower themes repeat the centre window's prefab; other themes draw
            // a new one from the provider.
            if (DecorationController.Instance.CurrentTheme == Themes.CastleTower ||
                 DecorationController.Instance.CurrentTheme == Themes.DefaultTower)
            {
                newWindow = this.selectedWindow;
            }
            else
            {
                newWindow = this.windowProvider.GetNextItem();
            }

            if (newWindow)
            {
                // The Vector2 becomes (s, s, 0), so the check box grows by the spacing in x and y,
                // half on each side, but not in z.
                Vector3 minimumSpacing = Vector2.one * minimumWindowSpacing;
                var newWindowBounds = new Bounds(targetPosition, newWindow.LocalBounds.size + minimumSpacing);

                var overlap = wallColliders.Any(o => o.collider.bounds.Intersects(newWindowBounds));

                if (overlap == false)
                {
                    Element instance = DecorationController.Instance.Instantiate(newWindow, parent, true);
                    instance.transform.position = targetPosition;

                    Notifications.Instance.Dispatch("new decoration collider placed", instance.decorationCollider);

                    // A placed neighbour resets the shared neighbour curve's tick to 0, which the
                    // right side's roll then reads.
                    this.neighbourWindowsSpawnProbability.SetTick(0);
                }
            }
        }

        private void PossibleSpawnRightWindow(Bounds space, Element centerWindow)
        {
            if (rand > this.neighbourWindowsSpawnProbability.GetProbability()) return;

            Bounds windowWorldBounds = centerWindow.WorldBounds;

            Vector3 windowMax = new Vector3()
            {
                x = windowWorldBounds.max.x,
                y = windowWorldBounds.center.y,
                z = windowWorldBounds.center.z,
            };

            Vector3 leftWindowTarget = new Vector3()
            {
                x = space.max.x,
                y = windowWorldBounds.center.y,
                z = windowWorldBounds.center.z,
            };

            Vector3 targetPosition = centerWindow.transform.position;
            // Mirrors the left case, using the window's right edge and space.max.x.
            targetPosition.x = (windowMax.x + leftWindowTarget.x) * .5f;

            var randomX = windowRandomPositionX.Evaluate(rand);
            var randomY = windowRandomPositionY.Evaluate(rand);
            targetPosition.x += randomX;
            targetPosition.y += randomY;

            Element newWindow;
            if (DecorationController.Instance.CurrentTheme == Themes.CastleTower ||
                 DecorationController.Instance.CurrentTheme == Themes.DefaultTower)
            {
                newWindow = this.selectedWindow;
            }
            else
            {
                newWindow = this.windowProvider.GetNextItem();
            }

            if (newWindow)
            {
                Vector3 minimumSpacing = Vector2.one * minimumWindowSpacing;
                var newWindowBounds = new Bounds(targetPosition, newWindow.LocalBounds.size + minimumSpacing);

                var overlap = this.wallColliders.Any(o => o.collider.bounds.Intersects(newWindowBounds));

                if (overlap == false)
                {
                    Element instance = DecorationController.Instance.Instantiate(newWindow, parent, true);
                    instance.transform.position = targetPosition;

                    Notifications.Instance.Dispatch("new decoration collider placed", instance.decorationCollider);

                    this.neighbourWindowsSpawnProbability.SetTick(0);
                }
            }
        }
    }

}
