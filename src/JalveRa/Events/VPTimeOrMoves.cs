/*
 * Value-type bundle of voucher rates with max difficulty, play time and moves used; copied on
 * assignment.
 */
namespace JalveRa.Events
{
    public struct VPTimeOrMoves
    {
        public int voucherRateMinutes;
        public float voucherRateMoves;
        public float voucherRateDifficulty;
        public float levelMaxDifficulty;
        public float playTime;
        public float movesUsed;
    }
}
