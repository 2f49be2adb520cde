/*
 * Comic game level type built on the shared level base, adding no members.
 */
using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.ComicGame
{
    public class ComicLevel : DradetoLevel
    {
    }
}
