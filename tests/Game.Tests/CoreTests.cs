/*
 * Drives ActionSequence through the engine loop's simulated time. The first test checks that steps
 * run one after another, with a delay holding back everything after it, a coroutine's yield
 * spanning frames, and the completion callback last. The second checks that Stop right after
 * Execute keeps every later step and the callback from running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreTests : EngineTest
    {
        [Fact]
        public void ActionSequence_runs_actions_delays_and_coroutines_in_order_on_the_coroutine_runner()
        {
            var log = new List<string>();
            // Logs once before and once after a single yield return null, so its two entries land
            // on different frames, and the action queued after it must wait for the second.
            IEnumerator TwoFrames()
            {
                log.Add("coroutine start");
                yield return null;
                log.Add("coroutine end");
            }
            var sequence = new ActionSequence(() => log.Add("done"));
            sequence.AddAction(() => log.Add("first"));
            sequence.AddDelay(0.5f);
            sequence.AddCoroutine(TwoFrames());
            sequence.AddAction(() => log.Add("last"));

            sequence.Execute();
            // 0.4 s is short of the 0.5 s delay, so only the action before the delay may have run.
            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(new[] { "first" }, log);

            // By 0.6 s at most (0.4 + 0.2) the delay has elapsed and the coroutine has started,
            // but its second half waits for the next frame.
            Assert.True(EngineLoop.RunUntil(() => log.Count > 1, 0.2f));
            Assert.Equal(new[] { "first", "coroutine start" }, log);
            Assert.True(EngineLoop.RunUntil(() => log.Contains("done"), 0.1f));
            Assert.Equal(new[] { "first", "coroutine start", "coroutine end", "last", "done" }, log);
        }

        [Fact]
        public void ActionSequence_stop_halts_the_remaining_steps()
        {
            var log = new List<string>();
            var sequence = new ActionSequence(() => log.Add("done"));
            sequence.AddDelay(0.1f);
            sequence.AddAction(() => log.Add("after delay"));
            sequence.Execute();
            sequence.Stop();
            // 0.5 s is well past the 0.1 s delay, so had Stop not taken effect, "after delay" and
            // "done" would both be logged.
            EngineLoop.RunSeconds(0.5f);
            Assert.Empty(log);
        }
    }
}
