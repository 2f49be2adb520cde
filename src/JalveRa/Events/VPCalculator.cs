/*
 * Computes earned points as the smaller of two figures: one from play time at a rate derived from
 * voucherRateMinutes, the other from moves used or from the level's maximum difficulty.
 */
using JalveRa.Interfaces;
using MidaVel.Plugin.LitJson;
using System;

namespace JalveRa.Events
{
	public static class VPCalculator
	{
		public static uint GetVPEarned(VPTimeOrMoves data)
		{
            // Each figure is truncated to uint before comparing. For example, rate 120 gives 2,
            // playTime 3 gives 6, and movesUsed 10 at rate 1 gives 10, so 6 is returned.
            float vouchersPerHour = data.voucherRateMinutes/60f;
            float vpFromTime = data.playTime * vouchersPerHour;
			float vpFromMoves = data.movesUsed * data.voucherRateMoves;

			return Math.Min((uint)vpFromTime, (uint)vpFromMoves);
		}

		public static uint GetVPEarnedDifficulty(VPTimeOrMoves data)
		{
            float vouchersPerHour = data.voucherRateMinutes/60f;
            float vpFromTime = data.playTime * vouchersPerHour;
            float vpFromMoves = data.levelMaxDifficulty * data.voucherRateDifficulty;

            return Math.Min((uint)vpFromTime, (uint)vpFromMoves);
		}
	}
}
