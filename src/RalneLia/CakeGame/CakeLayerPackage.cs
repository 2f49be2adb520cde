/*
 * Asset holding one sprite per cake tier. CakeLayerSelector reads LayerGraphics at the tier index,
 * so each package needs an entry for every tier.
 */
using UnityEngine;

namespace RalneLia.CakeGame
{
	[CreateAssetMenu(menuName = "Minigames/Cake Game/Cake Layer Package")]
	public class CakeLayerPackage : ScriptableObject
	{
		// Events -------------------------------------------------------------
		public Sprite[] LayerGraphics;

		// Properties ==========================================================
		// Fields ==============================================================
		// Callbacks ----------------------------------------------------------
		// Methods ------------------------------------------------------------
	}
}
