/*
 * Title and message text for a popup, plus an optional Action callback.
 */
using System;

namespace MidaVel.PopupMediator
{
    public struct MessagePopupVO
    {
        public string Title;
        public string Message;
        public System.Action Callback;
    }
}
