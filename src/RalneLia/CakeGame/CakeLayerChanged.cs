using UnityEngine;

namespace RalneLia.CakeGame
{
    /// <summary>
    /// Delegate used when a layer of the cake changes its sprite
    /// </summary>
    /// <param name="layerIdx">Index of the layer</param>
    /// <param name="newSprite">New sprite of the layer</param>
    public delegate void CakeLayerChanged(int layerIdx, Sprite newSprite);
}
