/*
 * Charges the child the price in buns, adds the item id to its bought items, and emits the
 * children array under "childs" once the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Events;
using JalveRa.Interfaces;

public class BuyIngameItemEvent : ChildGameEvent
{
    public int price;
    public string id;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        // Example: 10 buns and price 4 leave 6; 3 buns throw with nothing changed.
        if (child.buns < price)
            throw new ArgumentException(string.Format("child player does not have enough buns to execute this event. ID: {0}, Price {1}, Buns: {2}", id, price, child.buns));

        child.buns -= price;

        var boughtItems = new HashSet<string>(child.boughtItems);
        boughtItems.Add(id);

        child.boughtItems = boughtItems.ToArray();

        yield return new SetGenericPlayerDataEvent("childs", children);   
    }
}
