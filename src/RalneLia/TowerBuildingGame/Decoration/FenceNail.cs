/*
 * Marks a plank attachment point, drawn as a small yellow wire sphere when selected.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration {
    public class FenceNail : MonoBehaviour {

        private void OnDrawGizmosSelected() {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, 0.025f);
        }
    }
}
