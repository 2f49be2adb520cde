/// <summary>
/// Holds scene names as compile-time string constants, so every scene load shares one spelling;
/// constants are copied into callers at compile time, and TRASH_SORTING_GAME's value is
/// "TrashGame".
/// </summary>
public class GameScenes
{
	public const string PRELOADER	=	"Preload";
	public const string WORLD_MAP	=	"WorldMap";

	public const string LOGIN	=	"LoginScene";

	public const string COMIC_GAME = "ComicGame";
	public const string CAKE_GAME = "CakeGame";
	public const string MEMORY_GAME = "MemoryGame";
	public const string TOWER_BUILDING_GAME = "TowerBuildingGame";
	public const string DINNER_MUSIC_GAME = "DinnerMusicGame";
	public const string TRASH_SORTING_GAME = "TrashGame";
	public const string TURTLE_GAME = "TurtleGame";
	public const string SAFE_GAME = "SafeGame";
}
