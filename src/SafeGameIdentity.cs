/*
 * Empty identity type that SafeController uses to look up the safe game.
 */
using RalneLia.MiniGameBase;

public class SafeGameIdentity : MiniGameIdentity
{
}
