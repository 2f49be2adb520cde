using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.CakeGame
{
	/// <summary>
	/// The cake minigame's level type; all behaviour comes from DradetoLevel.
	/// </summary>
	public class CakeLevel : DradetoLevel
	{
		// Events -------------------------------------------------------------
		// Properties ==========================================================
		// Fields ==============================================================
		// Callbacks ----------------------------------------------------------
		// Methods ------------------------------------------------------------
	}
}
