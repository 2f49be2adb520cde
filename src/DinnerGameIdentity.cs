/*
 * Identity type for the dinner minigame, adding no members to MiniGameIdentity.
 */
using UnityEngine;

public class DinnerGameIdentity : MiniGameIdentity
{

}
