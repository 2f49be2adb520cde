/*
 * Pairs a position with a score value.
 */
using UnityEngine;

namespace MidaVel.PopupMediator
{
	public struct SpawnScoreParameters
	{
		public Vector3 position;
		public int score;

	}
}
