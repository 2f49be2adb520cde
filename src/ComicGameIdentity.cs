/// <summary>
/// Mini-game identity type for the comic game, adding no members.
/// </summary>
public class ComicGameIdentity : MiniGameIdentity
{
    
}
