namespace MidaVel.PopupMediator
{
    /// <summary>
    /// Flags for the popup dialog
    /// </summary>
    public enum DialogButtons {None, OK, Cancel}
    /// <summary>
    /// VO used for transferring values to the IDialogPopup.
    /// Use this to retrieve the result of the dialog after it has
    /// been closed.
    /// </summary>
    public struct DialogPopupVO
    {
        public string Message;
        /// <summary>
        /// Defaults to None, which is 0, until a result is written into it.
        /// </summary>
        public DialogButtons ButtonPressed;
    }
}
