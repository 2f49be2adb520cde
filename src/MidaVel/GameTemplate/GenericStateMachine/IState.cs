namespace MidaVel.GameTemplate.GenericStateMachine
{
    /// <summary>
    /// Delegate definition for the event raised when a state wants to go to a new state.
    /// </summary>
    /// <param name="stateId">State id of requested state</param>
    /// <param name="statePayload">Payload to send to new state</param>
    public delegate void NewStateDelegate(StateId stateId, object statePayload);

    /// <summary>
    /// Delegate used when there is an error inside the state machine.
    /// </summary>
    /// <param name="errorMessage">Error message</param>
    /// <param name="errorObject">Error additional data, for debugging.</param>
    public delegate void OnErrorDelegate(string errorMessage, object errorObject);

    /// <summary>
    /// State interface
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// Called on state machine to get id for state
        /// </summary>
        /// <returns>State id</returns>
        StateId GetStateId();

        /// <summary>
        /// Called on state machine when the state is added, giving a reference for the state to use
        /// for logging and state machine access.
        /// </summary>
        /// <param name="stateMachineManagerBase">Reference to state machine manager</param>
        void Init(IStateMachineManager stateMachineManagerBase, OnErrorDelegate onError);

        /// <summary>
        /// Called on the state machine when the state machine wants the state to go inactive.
        /// When this function is called, the state is still active
        /// </summary>
        void WillDeactivate();

        /// <summary>
        /// Called on the state machine when the state have been deactivated and is no longer shown
        /// </summary>
        void DidDeactivate();

        /// <summary>
        /// Called on the state machine when the states should become active.
        /// When this function is called, the state is still deactivated
        /// </summary>
        void WillActivate(object statePayload = null);

        /// <summary>
        /// Called on the state machine when the state becomes active.
        /// </summary>
        void DidActivate();
    }
}
