/*
 * Pairs a position with a count of lives lost.
 */
using UnityEngine;

namespace MidaVel.PopupMediator
{
	public struct SpawnLivesLostParameters
	{
		public Vector3 position;
		public int livesLost;

	}
}
