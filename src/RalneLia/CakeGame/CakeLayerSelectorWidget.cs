/*
 * UI front for CakeLayerSelector. Buttons call NextLayer or PreviousLayer with a tier index. Each
 * change event plays the switch sound and sets that tier's preview image, with the voice event
 * skipped while the level is just starting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalneLia.CakeGame
{
	public class CakeLayerSelectorWidget : MonoBehaviour
	{
        // Events -------------------------------------------------------------
        // Properties ==========================================================
        [SerializeField] private CakeLayerSelector cakeLayerSelector;
        [SerializeField] private Image[] previewImages;

        [Header("Sound events")]
        [SerializeField] private SoundEvent cakeNewLayer;

        // Fields ==============================================================
        // Callbacks ----------------------------------------------------------
        private void OnEnable()
        {
            cakeLayerSelector.OnCakeLayerChanged += CakeLayerChanged;
        }

        private void OnDisable()
        {
            cakeLayerSelector.OnCakeLayerChanged -= CakeLayerChanged;
        }

        // Methods ------------------------------------------------------------
        private void CakeLayerChanged(int idx, Sprite newSprite)
        {
            // The selector raises a change for every tier in its Start. This check keeps those
            // initial changes from posting the voice event; after 2 seconds every change posts it.
            if (Time.timeSinceLevelLoad > 2f)
            {
                cakeNewLayer.Post();
            }
            SoundManager.Instance.PlaySound("CakeSwitch");
            // idx is the tier index, so previewImages needs one entry per tier the selector
            // drives.
            previewImages[idx].sprite = newSprite;
        }

        public void NextLayer(int layer)
        {
            cakeLayerSelector.NextLayer(layer);
        }

        public void PreviousLayer(int layer)
        {
            cakeLayerSelector.PreviousLayer(layer);
        }
	}
}
