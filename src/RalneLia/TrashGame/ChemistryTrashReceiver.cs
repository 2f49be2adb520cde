/*
 * Swaps the bin's extra disposal step for a dissolve. Each child SpriteRenderer of the item gets
 * dissolveMaterial through ExecuteStepped. The item then sinks by dissolveSpeed units per frame
 * until the first renderer's top edge is at or below itemEndPoint.
 */
using System.Collections;
using UnityEngine;

namespace RalneLia.TrashGame
{
    public class ChemistryTrashReceiver : TrashItemReceiver
    {
        [Header("Chemistry Bin Settings")]
        [SerializeField] private Material            dissolveMaterial;
        [SerializeField] private float               dissolveSpeed = 0.1f;

        protected override IEnumerator ExtraItemDisposeStep(DraggableItem<TrashItem> item)
        {
            var renderers = item.GetComponentsInChildren<SpriteRenderer>();
            renderers.ExecuteStepped(r => r.sharedMaterial = dissolveMaterial);

            while(renderers[0].bounds.max.y > itemEndPoint.position.y)
            {
                item.transform.position += Vector3.down * dissolveSpeed;
                yield return null;
            }
        }
    }
}
