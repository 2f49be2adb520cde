/// <summary>
/// Popup data for the restored-purchases popup; it carries nothing.
/// </summary>
public struct IAPRestoredSuccessPopupVO
{
}
