/*
 * Marks a bin spawn point and the TrashType it takes.
 */
using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.TrashGame
{
    public class TrashBinSpawn : MonoBehaviour
    {
        public TrashType BinType;
    }
}
