/// <summary>
/// Outcome of a web call
/// </summary>
public enum WebCallResponse
{
    /// <summary>
    /// Success is 0, so a default WebCallResponse reads as Success.
    /// </summary>
    Success,
    Cancelled,
    Failed
}
