/*
 * Pairs a Themes value with an array of wallpaper sprites, filled in the inspector; it has no
 * behaviour.
 */
using UnityEngine;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.GameTemplate.Probablity;

public class WallPaper : MonoBehaviour
{
    [SerializeField] public Themes Theme;
    [SerializeField] public Sprite[] Wallpapers;
}
