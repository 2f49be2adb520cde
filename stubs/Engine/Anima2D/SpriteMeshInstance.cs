// Stand-in for the Anima2D plug-in's SpriteMeshInstance (a skinned sprite mesh renderer): keeps its sorting order,
// draws nothing.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public int sortingOrder { get; set; }
    }
}
