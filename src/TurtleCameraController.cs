/*
 * Each frame, moves the camera to the turtle's x and y at z -10.
 */
using UnityEngine;

public class TurtleCameraController : MonoBehaviour
{
    [SerializeField] private TurtleController turtle;

    private void Update()
    {
        transform.position = turtle.transform.position.With(z: -10);
    }
}
