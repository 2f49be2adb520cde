/*
 * Spins the object by rotateVector degrees per second, scaled by frame time. It turns around its
 * own axes for Local and around world axes for World.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXRotation : MonoBehaviour
    {
        public enum spaceEnum { Local, World };
        public spaceEnum rotateSpace;
        [Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;
        void Start()
        {

        }

        void Update()
        {
            if( rotateSpace == spaceEnum.Local)
            {
                transform.Rotate( rotateVector * Time.deltaTime);
            }
            if (rotateSpace == spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }
        }
    }
}
