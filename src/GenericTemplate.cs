/*
 * Tests whether a single decoration item fits a wall space, then places it. CanDecorate creates or
 * reuses a pending item and moves it to the space's center. Depending on behaviour, it stretches
 * the item's renderer to the space's width, height or both. It then checks the item's slightly
 * shrunk bounds against the wall colliders and hides the item again. Populate must follow a
 * successful CanDecorate: it shows the pending item, announces its collider and clears the field,
 * so the next check draws a new item from the provider.
 */
using System.Linq;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class GenericTemplate : DecorationTemplate
{
    [SerializeField] private Behaviour behaviour;

    [SerializeField] private ObjectProvider objectProvider;

    private Element selectedItem;

    private Transform parent;

    [System.Serializable]
    enum Behaviour
    {
        NONE,
        ExpandWidth,
        ExpandHeight,
        Expand
    }

    private void Start()
    {
        parent = new GameObject("generic template decorations").transform;
    }

    public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
    {
        // A failed check keeps the item, so repeated attempts reuse it instead of instantiating
        // more.
        if (selectedItem == null)
        {
            selectedItem = DecorationController.Instance.Instantiate(objectProvider.GetNextItem(), parent);
        }

        selectedItem.transform.position = wallspace.center;
        selectedItem.gameObject.SetActive(true);

        if (behaviour != Behaviour.NONE)
        {
            var newSize = selectedItem.mainRenderer.size;
            if (behaviour == Behaviour.Expand || behaviour == Behaviour.ExpandWidth)
            {
                newSize.x = wallspace.size.x;
            }

            if (behaviour == Behaviour.Expand || behaviour == Behaviour.ExpandHeight)
            {
                newSize.y = wallspace.size.y;
            }


            selectedItem.mainRenderer.size = newSize;
            // Bounds are recalculated after resizing so that WorldBounds below reflects the
            // stretched size.
            selectedItem.CalculateBounds();
        }

        if (selectedItem is IExtendedElement extendedElement)
        {
            extendedElement.SetSize(wallspace);
        }

        const float collisionOffset = 0.1f;
        var localWorldBounds = selectedItem.WorldBounds;

        // Shrinking by 0.1 in each axis (0.05 per side) lets an item sit flush against a neighbour
        // without counting as an overlap.
        var collisionBounds = new Bounds(localWorldBounds.center,
            localWorldBounds.size - Vector3.one * collisionOffset);

        var overlap = colliders.wallColliders.
               Any(o => o.collider.bounds.Intersects(collisionBounds));

        selectedItem.gameObject.SetActive(false);
        return !overlap;
    }

    public override void Populate(Bounds space)
    {
        selectedItem.gameObject.SetActive(true);
        Notifications.Instance.Dispatch("new decoration collider placed", selectedItem.decorationCollider);
        selectedItem = null;
    }
}
