using System;

namespace RalneLia.PreLoginFlow
{
    /// <summary>
    /// VO used for opening the pre login flow popup
    /// </summary>
    public struct PreLoginFlowVO
    {
        /// <summary>
        /// Callback called when the flow is closed
        /// </summary>
        public Action<bool> OnClosed;
    }
}
