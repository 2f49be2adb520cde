/*
 * Adds the comic URL to the child's read comics through a set, so a reread is not listed twice,
 * then emits the children array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Events;
using JalveRa.Interfaces;

public class ReadComicEvent : ChildGameEvent
{
    public string comicUrl;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        var comics = new HashSet<string>(child.readComics);
        comics.Add(comicUrl);
        child.readComics = comics.ToArray();

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
