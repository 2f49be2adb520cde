/*
 * When an object leaves this trigger, waits one frame and then checks it. If it is a trash item
 * not yet delivered to a bin, it reports a life lost, shakes the camera and destroys the item.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using UnityEngine;

namespace RalneLia.TrashGame 
{
    public class TrashItemKillCollider : MonoBehaviour
    {
        private Collider2D killCollider;

        private void Awake()
        {
            killCollider = GetComponent<Collider2D>();
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            StartCoroutine(Kill(collision.gameObject));
        }

        private IEnumerator Kill(GameObject gameObject)
        {
            yield return null;

            // A Unity object destroyed during the wait compares equal to null, so it is skipped.
            if (gameObject == null)
                yield break;

            var junk = gameObject.GetComponent<TrashItem>();
            if (junk != null && !junk.Delivered)
            {
                Notifications.Instance.Dispatch("Trash life lost", true);

                CameraHelper.Shake();

                Destroy(gameObject);
            }
        }
    }
}
