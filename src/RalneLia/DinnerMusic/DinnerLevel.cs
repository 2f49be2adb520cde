/*
 * Level type for the dinner music game, adding no members to its base.
 */
namespace RalneLia.DinnerMusic
{
	public class DinnerLevel : MiniGameBase.DradetoLevel
	{

	}
}
