/// <summary>
/// Marks the identity for the turtle game.
/// </summary>
public class TurtleGameIdentity : MiniGameIdentity
{
	
}
