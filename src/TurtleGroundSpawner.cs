/*
 * Each frame, snaps the ground tiles into a row under the turtle, so a few tiles appear to repeat
 * without end.
 */
using UnityEngine;

public class TurtleGroundSpawner : MonoBehaviour
{
    [SerializeField] private TurtleController turtle;
    [SerializeField] private GameObject[] groundTiles;
    [SerializeField] private float groundTileWidth = 40f;

    private void Update()
    {        
        for(int i = 0; i < groundTiles.Length; i++)
        {
            // Width 40 with 3 tiles gives a span of 80; at turtle x 100, 100 % 80 = 20, so the
            // tiles sit at 80, 120 and 160.
            groundTiles[i].transform.position = groundTiles[i].transform.position.With(x: turtle.transform.position.x - (turtle.transform.position.x % (groundTileWidth * (groundTiles.Length - 1)) - i * groundTileWidth),
                y: turtle.transform.position.y);
        }
    }
}
