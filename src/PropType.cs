/*
 * Tags a Unity object with one prop category from a fixed enum.
 */
using UnityEngine;

public class PropType : MonoBehaviour
{
    public PropType.PropTypes propType;

    public enum PropTypes : int
    {
        /// <summary>
        /// Zero is the enum's default, so an unset field reads NONE.
        /// </summary>
        NONE=0, 
        Roof, 
        Ladder, 
        Rope, 
        Pipe
    };

}
