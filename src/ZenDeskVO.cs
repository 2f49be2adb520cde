using System;

/// <summary>
/// VO used as arguments to the popup for opening the Zendesk provided web form
/// </summary>
public struct ZenDeskVO
{
    /// <summary>
    /// The Zendesk ticket type to use. Needed for the content of the form to depend on.
    /// </summary>
    public Type ticketType;
    /// <summary>
    /// PreFilledMessage used in the message section of the form
    /// </summary>
    public string PreFilledMessage;
}
