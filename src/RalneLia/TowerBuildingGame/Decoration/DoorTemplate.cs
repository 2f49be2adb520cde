/*
 * Places a door on a wall section and may add a window on either side of it. CanDecorate must run
 * before Populate. It picks the next door and sizes this template's collider to the door plus
 * spacing. It rejects the spot if that collider overlaps a wall collider, then picks at random a
 * facilitator collider the door can stand on. The door, the chosen support and the wall colliders
 * are kept in fields for Populate. Populate spawns the door on that support and tries one window
 * per side, announcing every spawned piece as a new decoration collider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using MidaVel.Plugin.Backend;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.GameTemplate.Probablity;

namespace RalneLia.TowerBuildingGame.Decoration {

    public class DoorTemplate : DecorationTemplate {

        /// <summary>
        /// Gap kept around the door and windows: it widens the door collider on both sides, shrinks
        /// the room left for a window and pads each window's overlap test.
        /// </summary>
        [SerializeField] private float minimumWindowSpacing;
        [SerializeField] private AnimationCurve windowRandomPositionY;
        [SerializeField] private ProbabilityCurve windowsSpawnProbability;

        [SerializeField] private ObjectProvider doorProvider;
        [SerializeField] private ObjectProvider windowProvider;

        Transform parent;
        private DecorationCollider supportingFacilitator;

        private Element selecteddoor;
        List<DecorationCollider> wallColliders;

        void Start() {
            parent = new GameObject("door decorations").transform;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders) {
            // Taken off the door collider's height below, and again from the bounds used in the
            // support search, so both are slightly shorter than the door itself.
            float bottomStacking = 0.1f;

            wallColliders = colliders.wallColliders;

            //choose
            selecteddoor = this.doorProvider.GetNextItem();

            //place the door
            Bounds doorBoids = this.selecteddoor.LocalBounds;
            Vector3 origin = wallspace.center;
            // Castle doors rest on the wall's bottom edge, with their centre raised by half the
            // door height. Wood and pink-house themes put the centre one full wall height lower.
            // Any other theme keeps the wall's centre height.
            if (DecorationController.Instance.CurrentTheme == Themes.CastleTower) {
                origin.y = wallspace.min.y + doorBoids.extents.y;

            } else if(DecorationController.Instance.CurrentTheme == Themes.WoodTower || DecorationController.Instance.CurrentTheme == Themes.PinkHouse) {
                origin.y = wallspace.min.y - wallspace.size.y + doorBoids.extents.y;
            }
            // For a door 1 wide and 2 tall with spacing 0.2, the collider becomes 1.4 by 1.9.
            Vector3 doorBounds = new Vector3 {
                x = doorBoids.size.x + minimumWindowSpacing * 2,
                y = doorBoids.size.y - bottomStacking,
                z = doorBoids.size.z,
            };

            //setup collider
            this.decorationCollider.collider.offset = this.transform.InverseTransformPoint(origin);
            this.decorationCollider.collider.size = doorBounds;
            bool intersection = colliders.wallColliders.Any(o => o.collider.bounds.Intersects( this.decorationCollider.collider.bounds));
            if (intersection) return false;

            Bounds doorColliderBounds = this.decorationCollider.collider.bounds;
            // Shrinks both width and height by bottomStacking and leaves the z size unchanged.
            doorColliderBounds.size -= (Vector3)Vector2.one * bottomStacking;

            //find collider that will act as a support
            var sps = colliders.facilitators.Where(o => {
                    // Each candidate slides the door bounds to its own centre x. It is kept only
                    // if the door then stays within the wall's x range and both bottom corners of
                    // the door lie inside the candidate's bounds.
                    var facilitatorBounds = o.collider.bounds;
                    doorColliderBounds.center = new Vector3(facilitatorBounds.center.x, doorColliderBounds.center.y, doorColliderBounds.center.z);
                    var doorMin = doorColliderBounds.min;
                    var doorMax = new Vector3(doorColliderBounds.max.x, doorColliderBounds.min.y, doorColliderBounds.min.z);

                    // True when the recentred door crosses either side edge of the wall, which
                    // rules this candidate out.
                    bool minFits = doorColliderBounds.min.x < wallspace.min.x || doorColliderBounds.max.x > wallspace.max.x;
                    if (minFits) return false;

                    bool min = facilitatorBounds.Contains(doorMin);
                    bool max = facilitatorBounds.Contains(doorMax);

                    if (min && max) return true;

                    return false;
                }).ToArray();

            if (sps.Any() == false) {
                return false;
            }

            // With int arguments Random.Range excludes its upper end, so any index of the
            // qualifying supports can be drawn.
            this.supportingFacilitator = sps[Random.Range(0, sps.Length)];

            return true;
        }

        public override void Populate(Bounds space) {
            // Uses the selecteddoor and supportingFacilitator set by the last CanDecorate call.
            Element newDoor = DecorationController.Instance.Instantiate<Element>(selecteddoor, parent);
            // The door is centred on its support horizontally, with its base at the bottom of the
            // collider sized in CanDecorate.
            Vector3 origin = supportingFacilitator.collider.bounds.center;
            origin.y = this.decorationCollider.collider.bounds.min.y;

            newDoor.transform.position = origin;
            Notifications.Instance.Dispatch( "new decoration collider placed", newDoor.decorationCollider);

            // The spawned door's own collider, not the template's, marks where the window gaps
            // begin.
            Bounds doorBounds = newDoor.decorationCollider.collider.bounds;

            PossibleSpawnLeftWindow( space, doorBounds);

            PossibleSpawnRightWindow(space, doorBounds);
        }

        /// <summary>
        /// Tries a window centred between the door's left edge and the space's left edge, raised by
        /// a random curve offset. For example, with the door edge at 2, the space edge at 0 and
        /// spacing 0.2, the centre x is 1 and the window may be at most 1.6 wide.
        /// </summary>
        private void PossibleSpawnLeftWindow(Bounds space, Bounds doorBounds) {
            // No window is tried on this side when rand is above the current spawn probability.
            if (rand > windowsSpawnProbability.GetProbability()) return;
                //place the window
                Vector3 center = new Vector3( doorBounds.min.x, doorBounds.center.y, doorBounds.center.z);
                Vector3 leftSpawanBoundry = new Vector3(space.min.x, doorBounds.center.y, doorBounds.center.z);
                Vector3 colliderCenter = (center + leftSpawanBoundry) * 0.5f;
                colliderCenter.y += windowRandomPositionY.Evaluate(rand);
                float maxWindowSize = Mathf.Abs(leftSpawanBoundry.x - center.x) - minimumWindowSpacing * 2;
                // Asks for a window no wider than the gap; if no element comes back, nothing is
                // placed.
                Element window = this.windowProvider.GetNextItem( maxWindowSize);

                if (window) {
                    Vector3 extraBounds = (Vector3)Vector2.one * minimumWindowSpacing;
                    // The test box pads the window by the spacing in x and y, and only wall
                    // colliders are checked against it.
                    Bounds windowBounds = new Bounds(
                        colliderCenter,
                        window.LocalBounds.size + extraBounds);
                    bool intersection = this.wallColliders.Any(o => o.collider.bounds.Intersects(windowBounds));

                    if (!intersection) {
                        var newwindow = DecorationController.Instance.Instantiate<Element>(window, parent);
                        newwindow.transform.position = colliderCenter;
                        Notifications.Instance.Dispatch("new decoration collider placed", newwindow.decorationCollider);
                        // The probability's tick is reset only after a window is actually placed;
                        // failed tries leave it as it was.
                        this.windowsSpawnProbability.SetTick(0);
                    }//endif intersect
                }//enfif window found
        }

        /// <summary>
        /// Works like the left-side method, measuring from the door's right edge to the space's
        /// right edge.
        /// </summary>
        private void PossibleSpawnRightWindow(Bounds space, Bounds doorBounds) {
            if (rand > windowsSpawnProbability.GetProbability()) return;
                //place the window
                Vector3 center = new Vector3(doorBounds.max.x, doorBounds.center.y, doorBounds.center.z);
                Vector3 rightSpawnBoundry = new Vector3(space.max.x, doorBounds.center.y, doorBounds.center.z);
                Vector3 colliderCenter = (center + rightSpawnBoundry) * 0.5f;
                colliderCenter.y += windowRandomPositionY.Evaluate(rand);

                // As on the left side, the window must fit the gap minus spacing on both sides.
                float maxWindowSize = Mathf.Abs(rightSpawnBoundry.x - center.x) - minimumWindowSpacing * 2;
                Element window = this.windowProvider.GetNextItem( maxWindowSize);
                if (window) {
                    Vector3 extraBounds = (Vector3)Vector2.one * minimumWindowSpacing;
                    Bounds windowBounds = new Bounds(
                        colliderCenter,
                        window.LocalBounds.size + extraBounds);
                    bool intersection = this.wallColliders.Any(o => o.collider.bounds.Intersects(windowBounds));

                    if (!intersection) {
                        var newwindow = DecorationController.Instance.Instantiate<Element>(window, parent);
                        newwindow.transform.position = colliderCenter;
                        Notifications.Instance.Dispatch("new decoration collider placed", newwindow.decorationCollider);
                        this.windowsSpawnProbability.SetTick(0);
                    }//endif intersect
                }//endif window found
        }
    }
}
