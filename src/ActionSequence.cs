/*
 * Runs an ordered list of steps one after another on the shared CoroutineRunner singleton. The
 * steps are immediate actions, delays and coroutines, and the completion callback fires after a
 * single pass. Each element returns a Coroutine, and the sequence coroutine yields on it before
 * moving to the next element.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ActionSequence
{
    /// <summary>
    /// Invoked once after a non-looping pass; with loop true the while never exits, and Stop also
    /// prevents it.
    /// </summary>
    private Action callback;
    /// <summary>
    /// Kept so Stop can hand the same enumerator to StopCoroutine; only the latest Execute call's
    /// routine is stored.
    /// </summary>
    private IEnumerator sequenceRoutine = null;

    private List<ISequenceElement> sequence = new List<ISequenceElement>();

    public ActionSequence(Action sequenceCompleteCallback = null)
    {
        callback = sequenceCompleteCallback;
    }

    interface ISequenceElement
    {
        Coroutine Execute();
    }

    private class ActionElement : ISequenceElement
    {
        public Action Action;
        public Coroutine Execute()
        {
            Action.Invoke();
            // Yielding null waits one frame before the next element runs.
            return null;
        }
    }

    private class DelayElement : ISequenceElement
    {
        public float Delay;

        public Coroutine Execute()
        {
            return CoroutineRunner.ExecuteAfter(() => {}, Delay);
        }
    }

    private class CoroutineElement : ISequenceElement
    {
        public IEnumerator Coroutine;
        public Coroutine Execute()
        {
            return CoroutineRunner.Run(Coroutine);
        }
    }

    public int ElementCount
    {
        get{return sequence.Count;}
    }

    public void AddAction(Action action)
    {
        sequence.Add(new ActionElement{Action = action});
    }

    public void AddDelay(float seconds)
    {
        sequence.Add(new DelayElement{Delay = seconds});
    }
    
    public void AddCoroutine(IEnumerator coroutine)
    {
        sequence.Add(new CoroutineElement{Coroutine = coroutine});
    }

    public void Execute(bool loop = false)
    {
        sequenceRoutine = ExecuteSequence(loop);
        Singleton<CoroutineRunner>.Instance.StartCoroutine(sequenceRoutine);
    }

    public void Stop()
    {
        if(sequenceRoutine != null)
        {
            Singleton<CoroutineRunner>.Instance.StopCoroutine(sequenceRoutine);
        }
    }

    IEnumerator ExecuteSequence(bool loop)
    {
        int loopCount = 0;
        // loopCount == 0 guarantees at least one pass even when loop is false.
        while(loopCount == 0 || loop)
        {
            // Count is read on every iteration, so elements added during a run are included.
            for (int i = 0; i < sequence.Count; i++)
            {
                yield return sequence[i].Execute();
            }
            loopCount++;
        }
        if(callback != null)
            callback();
    }
}
