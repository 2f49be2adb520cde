/*
 * Maps notification names to arrays of condition and action pairs, and at Awake registers each
 * pair as its own listener on the shared Notifications singleton. When a notification fires, a
 * listener runs its action only if its condition accepts the payload. For a login status change,
 * one pair clears the stored email on logout and another always re-dispatches the buns widget
 * count.
 */
using UnityEngine;

using MidaVel.Plugin.Backend;
using System.Collections.Generic;
using System;

public class DradetoConditionalEvents : MonoBehaviour
{
    private Dictionary<string, ConditionalEvent[]> Events = new Dictionary<string, ConditionalEvent[]>
    {
        { "LoginStatusChanged", new ConditionalEvent[]
            {
                new ConditionalEvent
                {
                    // The payload is unboxed as bool, so false clears the stored email; a payload
                    // that is not a bool makes this cast throw.
                    Condition = (payload) => (bool)payload == false,
                    Action = () =>
                    {
                        PVStorage.DeleteKey("ChildrensClub.Email");
                    }
                },

                new ConditionalEvent
                {
                    Condition = (payload) => true,
                    Action = () =>
                    {
                        Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget { animateCount = true, getCount = () => AccountService.Child.buns });
                    }
                }

            }
        }
    };

    private void Awake()
    {
        foreach (string key in Events.Keys)
        {
            foreach (ConditionalEvent evt in Events[key])
            {
                // Each foreach iteration gives the lambda its own evt, so every listener tests its
                // own condition rather than the last pair's.
                Notifications.Instance.Register(key, (p) =>
                {
                    if (evt.Condition(p))
                        evt.Action();
                });
            }
        }
    }
}

[Serializable]
public class ConditionalEvent
{
    public string NotificationListener;
    public Func<object, bool> Condition;
    public Action Action;
}
