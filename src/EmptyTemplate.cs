/*
 * Fills a wall space with nothing visible. Each Populate call spawns one wall collider under a
 * shared parent, matching the space's centre and size, and announces it as a new decoration
 * collider.
 */
using RalneLia.TowerBuildingGame.Decoration;

using UnityEngine;
using MidaVel.Plugin.Backend;

public class EmptyTemplate : DecorationTemplate {

    [SerializeField] private DecorationCollider wall;

    Transform parent;

    void Start() {
        parent = new GameObject("Empty wall decorations").transform;
    }

    public override void Populate(Bounds space) {
        var stackingCollider = DecorationController.Instance.Instantiate<DecorationCollider>(wall, parent);
        stackingCollider.transform.position = space.center;
        stackingCollider.collider.size = space.size;
        Notifications.Instance.Dispatch("new decoration collider placed", stackingCollider);
    }
}
