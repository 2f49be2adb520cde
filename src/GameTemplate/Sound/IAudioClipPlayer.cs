namespace GameTemplate.Sound
{
    /// <summary>
    /// The delegate which is called when a sound is done playing
    /// </summary>
    public delegate void SoundActionEvent();

    /// <summary>
    /// Interface for objects that play audio clips
    /// </summary>
    public interface IAudioClipPlayer
    {
        /// <summary>
        /// Raised when playing is done
        /// </summary>
        event SoundActionEvent OnDone;
    }
}
