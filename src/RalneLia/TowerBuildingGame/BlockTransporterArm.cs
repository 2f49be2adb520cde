/*
 * Locks an arm's x position to a target each frame and records how far it moved. Dispose drops the
 * target and keeps the arm sliding at that last per-frame step until no camera sees it, and then
 * it destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class BlockTransporterArm : MonoBehaviour
    {
        [Header("Animation Settings")]
        [SerializeField]
        private float disposeDuration;

        [Header("Object Links")]
        [SerializeField]
        private Transform armDisposeTransform = null;

        private Transform target;

        private Vector3 previousPosition;
        private Vector3 velocity;

        public void SetFollowTarget(Transform transform)
        {
            target = transform;
        }

        private void LateUpdate()
        {
            if (target == null)
                return;

            // Recorded in LateUpdate, so Dispose continues with the most recent frame's step.
            previousPosition = transform.position;
            transform.position = transform.position.With(x: target.position.x);
            velocity = transform.position - previousPosition;
        }

        public void Dispose()
        {
            target = null;
            StartCoroutine(DisposeRoutine());
        }

        private IEnumerator DisposeRoutine()
        {
            // An arm that did not move would never leave view, so it is destroyed at once;
            // otherwise the loop runs until OnBecameInvisible stops it.
            if (velocity != Vector3.zero)
            {
                while (true)
                {
                    transform.position += velocity;
                    yield return null;
                }
            }
            OnBecameInvisible();
        }

        private void OnBecameInvisible()
        {
            if (target == null)
            {
                StopAllCoroutines();
                Destroy(gameObject);
            }
        }
    }
}
