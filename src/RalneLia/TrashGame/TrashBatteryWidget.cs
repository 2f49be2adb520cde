/*
 * Shows remaining lives as battery images, redrawn on each "Trash update lives" notification and
 * reset to 3, TrashGameController.MAX_LIVES, on a new game. A drop in lives also plays a sound and
 * a shake.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;

namespace RalneLia.TrashGame
{
    public class TrashBatteryWidget : MonoBehaviour
    {
        [SerializeField] private Animator     animator;
        [SerializeField] private Sprite       greenSprite;
        [SerializeField] private Sprite       redSprite;
        private uint                          lives;
        [SerializeField] private Image[]      lifeImages = new Image[3];

        private readonly int SHAKE_HASH =     Animator.StringToHash("Shake");

        private void OnEnable()
        {
            Notifications.Instance.Register("Trash update lives", LivesUpdate);
            Notifications.Instance.Register("BeginPlayNewGame", OnNewGame);
        }
        
        private void OnDisable()
        {
            Notifications.Instance.Unregister("Trash update lives", LivesUpdate);
            Notifications.Instance.Unregister("BeginPlayNewGame", OnNewGame);
        }

        private void LivesUpdate(object payload)
        {
            // The payload must be a boxed uint, as the controller dispatches, or the cast throws.
            uint livesPayload = (uint)payload;
            
            if(livesPayload < lives)
            {
                SoundManager.Instance.PlaySound("TrashLoseLife");
                animator.SetTrigger(SHAKE_HASH);
            }
            
            lives = livesPayload;
            UpdateLivesGraphics(lives);
        }

        private void OnNewGame(object payload)
        {
            lives = 3;
            UpdateLivesGraphics(lives);
        }

        public void SetLives()
        {
            UpdateLivesGraphics(lives);
        }

        private void UpdateLivesGraphics(uint value)
        {
            for(int i = 0; i < lifeImages.Length; i++)
            {
                // Trace: 2 lives show images 0 and 1 in green and hide image 2; 1 life shows only
                // image 0, and every image switches to red; 0 hides them all.
                lifeImages[i].sprite = value == 1 ? redSprite : greenSprite;
                lifeImages[i].color = lifeImages[i].color.WithAlpha(value > i ? 1 : 0);
            }
        }
    }
}
