/*
 * Keeps a list of active UI actions fed by the Notifications hub. "Add UI Action" and "Remove UI
 * Action" messages add and remove entries, and any change of active scene empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine.SceneManagement;

namespace MidaVel.UIActions
{
    public class UIActionMediator
    {
        public static UIActionMediator Instance { get; private set; }

        private UIActionMediator()
        {
            Notifications.Instance.Register("Add UI Action", AddUIAction);
            Notifications.Instance.Register("Remove UI Action", RemoveUIAction);
            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        }

        void RemoveUIAction(object payload)
        {
            if (payload is UIAction action)
            {
                // Removal is by name and takes only the first match, so an action added twice
                // needs two removals. The Any check avoids RemoveAt(-1) when nothing matches.
                if (activeActions.Any(aa => aa.name == action.name))
                {
                    activeActions.RemoveAt(activeActions.FindIndex(aa => aa.name == action.name));
                }
            }
        }

        void AddUIAction(object payload)
        {
            if (payload is UIAction action)
            {
                activeActions.Add(action);
            }
        }

        List<UIAction> activeActions = new List<UIAction>();

        private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
        {
            activeActions.Clear();
        }
        /// <summary>
        /// Creates the single instance on the first call only, so the notification and scene
        /// handlers are registered once.
        /// </summary>
        public static void Initialize() => Instance ??= new UIActionMediator();
    }
}
