using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using RalneLia.ChildEvents;
using RalneLia.PreLoginFlow;
using UnityEngine.SceneManagement;

namespace RalneLia.ApplicationFlow.States
{
    public interface IApplicationFlowState
    {
        void Enter(ApplicationFlowManager flow);
    }

    /// <summary>
    /// Opens the pre-login popup unless the player has finished the login flow before or is logged
    /// in; closing it, logged in or not, finishes the login flow for good.
    /// </summary>
    public class PreLoginState : IApplicationFlowState
    {
        public void Enter(ApplicationFlowManager flow)
        {
            if (BackendAdapter.Instance.GetPlayer().userCompletedLoginFlow || IdentityBackend.Instance.HasPVUser)
            {
                flow.GoTo(new WorldMapState());
                return;
            }

            PopupMediator.OpenPopup(PopupNames.PreLoginFlowPopup, new PreLoginFlowVO
            {
                OnClosed = loggedIn =>
                {
                    Notifications.Instance.DispatchGameEvent(new SetUserCompletedLoginFlow());
                    flow.GoTo(new WorldMapState());
                }
            });
        }
    }

    /// <summary>
    /// Loads the world map, unless it is the scene already open; once it has loaded, a consent to
    /// changed terms may be asked for.
    /// </summary>
    public class WorldMapState : IApplicationFlowState
    {
        public const string WorldMapScene = "WorldMap";

        public void Enter(ApplicationFlowManager flow)
        {
            if (SceneManager.GetActiveScene().name != WorldMapScene)
            {
                LoadManager.Instance.GetScene(WorldMapScene, BackendAdapter.Instance.ConsentChecker.Activate);
            }
        }
    }
}
