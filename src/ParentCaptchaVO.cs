using System;

/// <summary>
/// Value object for opening the captcha popup
/// </summary>
public struct ParentCaptchaVO
{
    /// <summary>
    /// As a struct, any unset field here, OnSuccessCallback included, is null.
    /// </summary>
    public string HeaderTitle;
    public string DescriptionTitle;
    public string BodyText;
    /// <summary>
    /// Callback called when the minigame is finished with the correct outcome
    /// </summary>
    public Action OnSuccessCallback;
}
