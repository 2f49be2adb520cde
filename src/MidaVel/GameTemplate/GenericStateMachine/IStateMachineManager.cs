namespace MidaVel.GameTemplate.GenericStateMachine
{
    /// <summary>
    /// Interface for the state machine manager.
    /// Allows a reference to the StateMachine to be accessed by the states.
    /// </summary>
    public interface IStateMachineManager
    {
        /// <summary>
        /// Reference to state machine
        /// </summary>
        StateMachine StateMachine { get; }

        /// <summary>
        /// Payload defaults to null, so callers may omit it and receivers must handle null.
        /// </summary>
        void GoBack(object payload = null);
    }
}
