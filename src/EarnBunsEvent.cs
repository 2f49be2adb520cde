/*
 * Adds a non-negative number of buns to the child, clamps a negative balance to zero, and emits
 * the children array under "childs".
 */
using System;
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;
using UnityEngine;

public class EarnBunsEvent : ChildGameEvent
{
    public string gameIdentity;
    public int buns;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        if (buns < 0)
            throw new ArgumentException(string.Format("Cant earn less than zero buns. Buns passed to event: {0}", buns));

        child.buns += buns;
        // With a non-negative amount this only trips on a balance already below zero or an int sum
        // that wrapped past int.MaxValue.
        if (child.buns < 0)
        {
            Debug.LogError(string.Format("Child buns got below zero. Will set to zero and continue execution", child.buns));
            child.buns = 0;
        }

        yield return new SetGenericPlayerDataEvent("childs", children);   
    }
}
