/*
 * Keeps track of where tower decorations may go and picks decoration templates for each new
 * building block. Awake records the instance, sets the default theme and gathers every
 * DecorationTemplate under this object. BeginPlayNewGame splits those templates by theme and type
 * into four template groups, builds the tower's first colliders and builds each group's policy.
 * OnNewBlock then moves the top collider, adds side colliders and asks each group for a template
 * that fits beside the new block. Every object made through this class's Instantiate is tracked so
 * that RestartGame can destroy it.
 */
using MidaVel.Plugin.Backend;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Determines whether decoration templates can fit using provided colliders.
    /// 
    /// We use the collider parent to hook up only those colliders involved in the 
    /// decoration
    /// </summary>
    public class DecorationController : MonoBehaviour
    {
        /// <summary>
        /// There is one group per TemplateTypes value: LoadTheme fills it, BeginPlayNewGame builds
        /// its policy, and PopulateDecorations asks that policy for a fitting template.
        /// </summary>
        [SerializeField] TemplateGroupProtocol walls;
        [SerializeField] TemplateGroupProtocol leftWallSides;
        [SerializeField] TemplateGroupProtocol rightWallSides;
        [SerializeField] TemplateGroupProtocol wallDecorationOverlays;

        /// <summary>
        /// OnNewBlock moves this transform to each new block's position.
        /// </summary>
        [SerializeField] Transform referenceDecorations;

        /// <summary>
        /// CreateCollider copies this template for every collider and puts the copy under
        /// colliderParent.
        /// </summary>
        [SerializeField] DecorationCollider decorationColliderTemplate;
        [SerializeField] Transform colliderParent;

        /// <summary>
        /// Allow tracking of our instantiated objects such as DecorationColliders and Decorations
        /// </summary>
        List<Component> instantiatedStuff = new List<Component>();

        /// <summary>
        /// Holds the colliders that CanDecorate tests against. CreateInitialColliders replaces it
        /// for each new game, and the side colliders and notified colliders are added to it.
        /// </summary>
        DecorationColiderCollection colliderCollection;
        /// <summary>
        /// OnNewBlock moves this collider to sit one block height above the newest block.
        /// </summary>
        DecorationCollider topCollider;

        /// <summary>
        /// Goes up by one on each OnNewBlock, so it counts the blocks placed since the component
        /// was loaded, starting from 0.
        /// </summary>
        public int elementId = 0;
        DecorationTemplate[] allTemplates;

        [SerializeField]
        WallPaper[] wallPapers;

        [SerializeField]
        ObjectProvider[] wallpaperOverLays;

        public static DecorationController Instance { get; private set; }
        public Themes CurrentTheme { get; private set; }
        /// <summary>
        /// GetComponentsInChildren with true also returns inactive children, so templates that are
        /// disabled in the hierarchy can still be selected.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            CurrentTheme = Themes.DefaultTower;
            allTemplates = GetComponentsInChildren<DecorationTemplate>(true);
        }

        /// <summary>
        /// Each registration here has a matching Unregister with the same handler in OnDisable, so
        /// a disabled controller stops reacting to these notifications.
        /// </summary>
        private void OnEnable()
        {
            Notifications.Instance.Register("new decoration collider placed", OnDecorationColliderPlaced);
            Notifications.Instance.Register("SelectedItem", OnSelectShopItem);
            Notifications.Instance.Register("RestartGame", RestartGame);
            Notifications.Instance.Register("BeginPlayNewGame", BeginPlayNewGame);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("new decoration collider placed", OnDecorationColliderPlaced);
            Notifications.Instance.Unregister("SelectedItem", OnSelectShopItem);
            Notifications.Instance.Unregister("RestartGame", RestartGame);
            Notifications.Instance.Unregister("BeginPlayNewGame", BeginPlayNewGame);
        }

        ObjectProvider currentWallOverlay;
        /// <summary>
        /// The result is cached until CurrentTheme changes. SingleOrDefault gives null when no
        /// overlay provider has the theme and throws when more than one does.
        /// </summary>
        public ObjectProvider GetWallOverlays()
        {
            if(currentWallOverlay == null || currentWallOverlay.Theme != CurrentTheme)
            {
                currentWallOverlay = wallpaperOverLays.SingleOrDefault(o => o.Theme == CurrentTheme);
            }
            return currentWallOverlay;
        }

        WallPaper currentWallpaper;
        public WallPaper GetWallpaper()
        {
            if (currentWallpaper == null || currentWallpaper.Theme != CurrentTheme)
            {
                currentWallpaper = wallPapers.SingleOrDefault(o => o.Theme == CurrentTheme);
            }
            return currentWallpaper;
        }

        /// <summary>
        /// The payload must be a TowerBuildingShopItemData, because the direct cast throws on any
        /// other type. The theme change regroups the templates at once.
        /// </summary>
        void OnSelectShopItem(object payload)
        {
            TowerBuildingShopItemData item = (TowerBuildingShopItemData)payload;
            CurrentTheme = item.Theme;

            LoadTheme();
        }

        /// <summary>
        /// The template groups that will be decorated each time we place a new building brick
        /// </summary>
        private void LoadTheme()
        {
            // A template whose type is none of the four handled here is placed in no group.
            var templates = allTemplates.Where(o => o.IsCorrectTheme(CurrentTheme)).ToArray();
            walls.SetTemplates(templates.Where(o => o.templateType == TemplateTypes.Wall).ToArray());
            leftWallSides.SetTemplates(templates.Where(o => o.templateType == TemplateTypes.LeftSide).ToArray());
            rightWallSides.SetTemplates(templates.Where(o => o.templateType == TemplateTypes.RightSide).ToArray());
            wallDecorationOverlays.SetTemplates(templates.Where(o => o.templateType == TemplateTypes.WallOverlay).ToArray());
        }

        /// <summary>
        /// Destroy removes the objects at the end of the frame. The list is replaced so that later
        /// tracking starts empty, while colliderCollection and topCollider keep their values until
        /// the next BeginPlayNewGame.
        /// </summary>
        private void RestartGame(object payload = null)
        {
            instantiatedStuff.ForEach(o => Destroy(o.gameObject));
            instantiatedStuff = new List<Component>();
        }

        /// <summary>
        /// LoadTheme comes first so that each CreatePolicy call sees the template set of the
        /// current theme.
        /// </summary>
        private void BeginPlayNewGame(object payload = null)
        {
            LoadTheme();

            CreateInitialColliders();

            walls.CreatePolicy();
            leftWallSides.CreatePolicy();
            rightWallSides.CreatePolicy();
            wallDecorationOverlays.CreatePolicy();
        }

        /// <summary>
        /// Inside this class, calls named Instantiate resolve to this method, so every collider
        /// copy is added to instantiatedStuff.
        /// </summary>
        internal T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace = false) where T : Component
        {
            if (instantiatedStuff == null)
            {
                instantiatedStuff = new List<Component>();
            }
            // The fully qualified call reaches Unity's Instantiate and not this method.
            T result = UnityEngine.Object.Instantiate(original, parent, instantiateInWorldSpace);
            instantiatedStuff.Add(result);
            return result;
        }

        /// <summary>
        ///  Creates some initial colliders at the bottom,
        ///  and the top of the tower.
        /// </summary>
        private void CreateInitialColliders()
        {
            colliderCollection = new DecorationColiderCollection();

            var towerBounds = TowerBase.Bounds;

            // As WallAndSide, AddNewDecorationColliders puts this collider into both the wall list
            // and the side list.
            var wall = CreateCollider(towerBounds, DecorationCollider.ColliderTypes.WallAndSide);
            wall.collider.size = new Vector3(20, towerBounds.size.y);

            AddNewDecorationColliders(wall);
            colliderCollection.wallColliders.Add(wall);

            topCollider = CreateCollider(towerBounds, DecorationCollider.ColliderTypes.WallCollider);
            // This puts the collider one tower height above the tower's centre. For example, with
            // centre y 5 and height 10 the collider is centred at y 15 and spans y 10 to 20, just
            // above the tower top at y 10.
            topCollider.transform.position = new Vector3(towerBounds.center.x, towerBounds.center.y + towerBounds.size.y);
            topCollider.collider.size = new Vector3(20, towerBounds.size.y);

            colliderCollection.wallColliders.Add(topCollider);
        }

        /// <summary>
        /// Adds two colliders, each 10 wide, flush against the outer left and outer right edges of
        /// the given bounds. They go into the wall list, so later wall templates cannot overlap the
        /// block's sides.
        /// </summary>
        void CreateSideColliders(Bounds wall)
        {
            var leftSideCollider = CreateCollider(DecorationCollider.ColliderTypes.WallCollider);

            leftSideCollider.collider.size = new Vector3(10, wall.size.y);
            var leftSideSize = leftSideCollider.collider.bounds;
            // The extents are half the width, so at unit scale with wall.min.x 0 the collider is
            // centred at x -5 and covers x -10 to 0.
            leftSideCollider.transform.position = new Vector3(wall.min.x - leftSideSize.extents.x, wall.center.y);

            colliderCollection.wallColliders.Add(leftSideCollider);

            var rightSideCollider = CreateCollider(DecorationCollider.ColliderTypes.WallCollider);

            rightSideCollider.collider.size = new Vector3(10, wall.size.y);
            var rightSideSize = rightSideCollider.collider.bounds;
            rightSideCollider.transform.position = new Vector3(wall.max.x + rightSideSize.extents.x, wall.center.y);

            colliderCollection.wallColliders.Add(rightSideCollider);
        }

        private DecorationCollider CreateCollider(DecorationCollider.ColliderTypes colliderType)
        {
            // The copy goes through the tracking Instantiate, so RestartGame destroys it. It is
            // activated whatever the active state of the template is.
            var result = Instantiate(decorationColliderTemplate, colliderParent, false);
            result.name = colliderType.ToString();
            result.ColliderType = colliderType;
            result.gameObject.SetActive(true);
            return result;
        }

        private DecorationCollider CreateCollider(Bounds bounds, DecorationCollider.ColliderTypes colliderType)
        {
            var result = CreateCollider(colliderType);
            result.transform.position = bounds.center;
            // A zero offset makes the collider's centre match bounds.center exactly.
            result.collider.offset = Vector3.zero;
            result.collider.size = bounds.size;
            return result;
        }

        /// <summary>
        /// Activates Decoration extender: for each decoration in the wall,
        /// populate. 
        /// </summary>
        public void OnNewBlock(BuildingBlock block)
        {
            elementId++;
            var towerBounds = block.GetBounds();
            referenceDecorations.position = block.transform.position;

            // This needs the topCollider from CreateInitialColliders, so BeginPlayNewGame has to
            // run before the first block arrives.
            topCollider.transform.position = new Vector3(towerBounds.center.x, towerBounds.center.y + towerBounds.size.y);

            // The side colliders are added before populating, so the CanDecorate checks in this
            // call already see the new block's sides.
            CreateSideColliders(towerBounds);
            PopulateDecorations(towerBounds);
        }

        /// <summary>
        /// Lets the wall, side and overlay template groups pick a fitting template for the given space and populate it.
        /// </summary>
        private void PopulateDecorations(Bounds space)
        {
            // One predicate serves all four groups: a template must match the current theme and
            // pass CanDecorate for this block's space and the current colliders.
            Func<DecorationTemplate, bool> decorationPredicate = template => template.IsCorrectTheme(CurrentTheme) && template.CanDecorate(space, colliderCollection);

            var groupTemplate = walls.policy.Enumerate(decorationPredicate);

            // A Unity object converts to false when it is null or destroyed, so a group that finds
            // no fitting template is skipped and does not stop the later groups.
            if (groupTemplate)
                groupTemplate.Populate(space);

            var leftGroupTemplate = leftWallSides.policy.Enumerate(decorationPredicate);

            if (leftGroupTemplate)
                leftGroupTemplate.Populate(space);


            var rightGroupTemplate = rightWallSides.policy.Enumerate(decorationPredicate);

            if (rightGroupTemplate)
                rightGroupTemplate.Populate(space);

            var wallDecorationGroup = wallDecorationOverlays.policy.Enumerate(decorationPredicate);

            if (wallDecorationGroup)
                wallDecorationGroup.Populate(space);
        }

        private void OnDecorationColliderPlaced(object payload)
        {
            // A collider arrives either as an array or as a single DecorationCollider. Any other
            // payload type makes the cast in the else branch throw.
            var arrayOfDecorations = payload as DecorationCollider[];
            if (arrayOfDecorations != null)
            {
                AddNewDecorationColliders(arrayOfDecorations);
            }
            else
            {
                AddNewDecorationColliders((DecorationCollider)payload);
            }
        }

        private void AddNewDecorationColliders(DecorationCollider[] colliders)
        {
            foreach (var singleCollider in colliders)
            {
                AddNewDecorationColliders(singleCollider);
            }
        }

        private void AddNewDecorationColliders(DecorationCollider colliders)
        {
            // A WallAndSide collider goes into both lists. A type that matches none of these
            // branches is not stored.
            if (colliders.ColliderType == DecorationCollider.ColliderTypes.WallCollider)
            {
                colliderCollection.wallColliders.Add(colliders);
            }
            else if (colliders.ColliderType == DecorationCollider.ColliderTypes.SideCollider)
            {
                colliderCollection.sideColliders.Add(colliders);
            }
            else if (colliders.ColliderType == DecorationCollider.ColliderTypes.Facilitator)
            {
                colliderCollection.facilitators.Add(colliders);
            }
            else if (colliders.ColliderType == DecorationCollider.ColliderTypes.WallAndSide)
            {
                colliderCollection.wallColliders.Add(colliders);
                colliderCollection.sideColliders.Add(colliders);
            }
            
        }
    }
}
