/*
 * Adds the minigame title to the child's completed tutorials through a set, so a repeat completion
 * is listed once, then emits the children array.
 */
using System.Collections.Generic;
using System.Linq;
using JalveRa.Events;
using JalveRa.Interfaces;

public class TutorialCompletionEvent : ChildGameEvent
{
    public string MinigameTitle;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        var completed = new HashSet<string>(child.completedTutorials);
        completed.Add(MinigameTitle);

        child.completedTutorials = completed.ToArray();

        yield return new SetGenericPlayerDataEvent("childs", children);   
    }
}
