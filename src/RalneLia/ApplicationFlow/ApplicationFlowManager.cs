using RalneLia.ApplicationFlow.States;

namespace RalneLia.ApplicationFlow
{
    /// <summary>
    /// Leads the player from the login scene to the world map. A player who has neither finished
    /// the login flow nor logged in gets the pre-login step first. BeginFlow does nothing while a
    /// flow has begun; ResetFlow lets the next BeginFlow start over.
    /// </summary>
    public class ApplicationFlowManager : Singleton<ApplicationFlowManager>
    {
        private IApplicationFlowState currentState;

        public void BeginFlow()
        {
            if (currentState != null)
            {
                return;
            }

            GoTo(new PreLoginState());
        }

        public void ResetFlow()
        {
            currentState = null;
        }

        internal void GoTo(IApplicationFlowState state)
        {
            currentState = state;
            state.Enter(this);
        }
    }
}
