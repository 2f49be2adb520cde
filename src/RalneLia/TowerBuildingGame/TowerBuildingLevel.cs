/*
 * A level type deriving from DradetoLevel, with no members of its own.
 */
using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.TowerBuildingGame
{
    public class TowerBuildingLevel : DradetoLevel
    {
    }
}
