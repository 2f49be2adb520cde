using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.CakeGame
{
    /// <summary>
    /// idx is the tier index and newSprite the design now shown on it.
    /// </summary>
#if DUPLICATE // CakeLayerChanged.cs holds the delegate
    public delegate void CakeLayerChanged(int idx, Sprite newSprite);
#endif

    public class CakeLayerSelector : MonoBehaviour
    {
        // Events -------------------------------------------------------------
        public event CakeLayerChanged OnCakeLayerChanged;

        // Properties ==========================================================
        [SerializeField] private CakeLayer[] cakeLayers;
        /// <summary>
        /// Packages can be added at runtime, for instance from the shop; each one must have a
        /// sprite for every tier in cakeLayers.
        /// </summary>
        [SerializeField] private List<CakeLayerPackage> availableLayerPackages = new List<CakeLayerPackage>();

        // Fields ==============================================================
        private int[] layerIndices = new int[3];

        // Callbacks ----------------------------------------------------------
        private void Start()
        {
            InitializeLayers();
        }

        // Methods ------------------------------------------------------------
        public void AddPackage(CakeLayerPackage package)
        {
            if (!availableLayerPackages.Contains(package))
            {
                availableLayerPackages.Add(package);
                InitializeLayers();
            }
        }

        public void ResetLayers()
        {
            // Also sized three, so cakeLayers must not hold more than three tiers.
            layerIndices = new int[3];
            InitializeLayers();
        }

        private void InitializeLayers()
        {
            for (int layer = 0; layer < cakeLayers.Length; layer++)
            {
                // A step of 0 reapplies the current design and still raises the change event, so
                // previews refresh.
                SwitchLayer(layer, 0);
            }
        }

        public void NextLayer(int layer)
        {
            SwitchLayer(layer, 1);
        }

        public void PreviousLayer(int layer)
        {
            SwitchLayer(layer, -1);
        }

        private void SwitchLayer(int cakeLayer, int dir)
        {
            CakeLayer layer = cakeLayers[cakeLayer];
            int currentIdx = layerIndices[cakeLayer];
            int newIdx = currentIdx + dir;
            // Wraps both ways: with 3 packages, next from 2 gives 0 and previous from 0 gives 2.
            if (newIdx >= availableLayerPackages.Count)
            {
                newIdx = 0;
            }
            if (newIdx < 0)
            {
                newIdx = availableLayerPackages.Count - 1;
            }
            layerIndices[cakeLayer] = newIdx;
            Sprite sprite = availableLayerPackages[newIdx].LayerGraphics[cakeLayer];
            layer.SetLayerGraphics(sprite);

            // With one package a step wraps onto the same index, so no event and no switch sound.
            if (currentIdx != newIdx || dir == 0)
            {
                OnCakeLayerChanged?.Invoke(cakeLayer, sprite);
            }
        }
    }
}
