/// <summary>
/// Contract for anything that shows load progress given as a single float.
/// </summary>
public interface ILoadProgressDisplay
{
    void UpdateProgress(float progress);
}
