/// <summary>
/// Turtle game controller that declares no members, so all behaviour comes from GameControllerBase.
/// </summary>
public class TurtleGameController : GameControllerBase
{

}

namespace RalneLia.CakeGame
{
    public class TurtleLevel : RalneLia.MiniGameBase.DradetoLevel
    {

    }
}
