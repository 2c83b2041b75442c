/*
 * These tests check two behaviours that run on the sandboxed engine loop: a TweenWait callback,
 * and how AnimationSyncPlay pairs its clips. Each test resets the sandbox first, so nothing left
 * by an earlier test is still updating.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void TweenWaitFiresOnceAfterItsTimeOnTheFrameLoop()
    {
        Sandbox.Reset();
        var fired = 0;
        new TweenWait(0.5f, () => fired++).DoAlive();

        // Twenty steps of 0.02 s reach 0.4 s, short of the 0.5 s wait. Ten more reach 0.6 s and
        // fire it. Thirty more show that it fires only once.
        EngineLoop.Run(20, 0.02f);
        Assert.Equal(0, fired);
        EngineLoop.Run(10, 0.02f);
        Assert.Equal(1, fired);
        EngineLoop.Run(30, 0.02f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void AnimationSyncPlayStartsTheBodyClipAtItsTriggerClipsFirstFrame()
    {
        Sandbox.Reset();
        var pers = new GameObject("pers");
        var anim = pers.AddComponent<Animation>();
        var trigger = new AnimationClip { name = "idle", length = 1f };
        var body = new AnimationClip { name = "idle_body", length = 1f };
        anim.AddClip(trigger, trigger.name);
        pers.AddComponent<AnimationSyncPlay>().clips = new List<AnimationSyncPlay.ClipPair> { new AnimationSyncPlay.ClipPair { trigger = trigger, body = body } };
        EngineLoop.Step();

        anim.Play("idle");
        // Play on the trigger does not start the body clip by itself. The body clip is enabled
        // only on the next frame step.
        Assert.False(anim["idle_body"].enabled);
        EngineLoop.Step();
        Assert.True(anim["idle_body"].enabled);
        Assert.Empty(EngineLoop.Errors);
    }
}
