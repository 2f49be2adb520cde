using System;
using UnityEngine;

/// <summary>
/// Class to encapsulate relevant information for one touch on the screen. Information from the Touch
/// class from InputManager does not remain constant throughout the existence of the touch which causes
/// problems.
/// </summary>
public struct TouchData
{
    /// <summary>
    /// As a struct, a stored copy keeps its values when the live touch changes.
    /// </summary>
    public int FingerID;
    public Vector3 ScreenPosition;
    public Boolean IsOverUI;
}
