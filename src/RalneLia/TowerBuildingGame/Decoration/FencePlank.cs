/*
 * Stretches a plank between two fences. It joins one of the two rightmost nails on the left fence
 * to one of the two leftmost nails on the right fence, each picked at random. It does this by
 * scaling this transform along x, centring it between the nails and rotating it to their slope.
 */
using System.Linq;

using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration {

    public class FencePlank : MonoBehaviour {

        public BoxCollider2D collider;

        public float plankScale = 1;
        public float plankExtend;
        
        public VariableFenceScaler leftFence;

        public VariableFenceScaler rightFence;

        [ContextMenu("Layout plank")]
        public bool DoLayout() {

            // Each fence needs at least one FenceNail found by GetComponentsInChildren, or First
            // throws.
            var leftFenceNail = leftFence
                .GetComponentsInChildren<FenceNail>()
                .OrderByDescending(o => o.transform.position.x)
                .Take(2)
                .OrderBy(_ => Random.value)
                .First();
            var rightFenceNail = rightFence
                .GetComponentsInChildren<FenceNail>()
                .OrderBy(o => o.transform.position.x)
                .Take(2)
                .OrderBy(_ => Random.value)
                .First();

            Transform thistransform = transform;
            Vector3 dir = rightFenceNail.transform.position - leftFenceNail.transform.position;

            Vector3 scale = thistransform.localScale;
            // Nails 2 apart with plankScale 1 and plankExtend 0.1 give an x scale of 2.1.
            scale.x = dir.magnitude * this.plankScale + this.plankExtend;
            thistransform.localScale = scale;

            Vector3 center = (leftFenceNail.transform.position + rightFenceNail.transform.position) * 0.5f;
            // Only x and y follow the nails; the plank keeps its own z.
            thistransform.position = new Vector3(center.x, center.y, thistransform.position.z);

            // Vector2.Angle is unsigned, from 0 to 180, so the sign is applied separately below.
            float angledegrees = Vector2.Angle(Vector2.right, dir);
            // Gives -1 or 1, so the plank tilts up or down toward the higher nail.
            int mult = dir.y >= 0 ? 1 : -1;
            thistransform.localRotation = Quaternion.Euler(0, 0, angledegrees * mult);
            return true;
        }
    }
}
