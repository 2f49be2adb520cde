/*
 * Base for views driven by broadcast UI actions. In Awake, the uiAction name of each child
 * PopupButton enters a table, and subclasses assign a handler to each name. 'Execute UI Action'
 * notifications received while the view is enabled run the matching handler with the action's
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.UIActions;
using UnityEngine;
using MidaVel.Plugin.Backend;

public class UIView : MonoBehaviour
{
    public Dictionary<string, Action<object>> availableActions = new Dictionary<string, Action<object>>();
    public virtual void Awake()
    {
        PopupButton[] buttons = this.GetComponentsInChildren<PopupButton>();
        foreach (PopupButton b in buttons)
        {
            // Names start with a null handler so subclasses can assign one in Start; buttons that
            // share a name collapse into one entry.
            availableActions[b.uiAction] = null;
        }
    }

    public virtual void OnEnable()
    {
        Notifications.Instance.Register("Execute UI Action", ExecutePopUpAction);
    }

    public virtual void OnDisable()
    {
        Notifications.Instance.Unregister("Execute UI Action", ExecutePopUpAction);
    }




    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void EditorValidateButtons(PopupButton[] buttons)
    {
        // Editor-only check that logs every button sharing a uiAction, skipping 'defined_by_code';
        // outside the editor, calls to it are compiled out.
        var duplicates = buttons.Where(x => x.uiAction != "defined_by_code")
            .GroupBy(x => x.uiAction)
            .Where(g => g.Count() > 1)
            .ToDictionary(
            key => key.Key,
            bs => bs.ToList());

        foreach (KeyValuePair<string, List<PopupButton>> dup in duplicates)
        {
            string key = string.IsNullOrEmpty(dup.Key) ? "<empty id>" : dup.Key;
            foreach (var button in dup.Value)
            {
                Debug.LogError("there was a duplicate button ui action key: " + key, button);
            }
        }
    }

    void ExecutePopUpAction(object payload)
    {
        if (payload is UIAction action)
        {
            OnExecuteAction(action);
        }
    }

    public virtual void OnExecuteAction(UIAction uiAction)
    {
        // Names not in this view's table are ignored; a listed name whose handler is still null
        // throws.
        if (availableActions.Any(kvp => kvp.Key == uiAction.name))
        {
            Action<object> action = availableActions[uiAction.name];
            if (action == null)
                throw new UnassignedReferenceException("Please assign an Action to the following dictionary index. Alternatively ensure that your ui Action id is unique: " + uiAction.name);
            action(uiAction.payload);
        }
    }
}
