/*
 * Visualizes bounds sent through the notification system. Each message creates a new named
 * GameObject holding a DecorationCollider and a BoxCollider2D that match the given bounds.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class BoundsTester : MonoBehaviour
    {
        public const string DisplayBounds = "send bounds for testing";

        private void OnEnable()
        {
            Notifications.Instance.Register(DisplayBounds, this.OnDisplayBounds);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister(DisplayBounds, this.OnDisplayBounds);
        }

        private void OnDisplayBounds(object payload)
        {
            // Unboxing throws if the payload is null or not a Payload struct.
            var bounds = (Payload)payload;
            var gameObject = new GameObject(bounds.name);
            var collider = gameObject.AddComponent<DecorationCollider>();
            collider.collider = collider.gameObject.AddComponent<BoxCollider2D>();
            collider.collider.offset = Vector2.zero;
            collider.collider.size = bounds.Bounds.size;
            // With a zero offset and the object placed at the bounds center, the new unparented
            // box covers the bounds exactly.
            collider.transform.position = bounds.Bounds.center;
        }

        public struct Payload
        {
            public string name;
            public Bounds Bounds;
        }
    }
}
