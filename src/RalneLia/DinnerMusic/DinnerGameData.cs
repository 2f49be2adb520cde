/*
 * Minigame data for the dinner game, passing its identity to the base constructor.
 */
namespace RalneLia.DinnerMusic
{
	public class DinnerGameData : MiniGameBase.RalneLiaData
	{
		public DinnerGameData(MiniGameIdentity gameIdentity) : base(gameIdentity) { }
	}
}
