/*
 * Empty identity type; MiniGameController matches it exactly to select the cake game's scene and
 * data.
 */
using UnityEngine;

public class CakeGameIdentity : MiniGameIdentity
{
}
