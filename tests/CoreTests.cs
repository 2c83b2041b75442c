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

        EngineLoop.Run(20, 0.02f);
        Assert.Equal(0, fired);
        EngineLoop.Run(10, 0.02f);
        Assert.Equal(1, fired);
        EngineLoop.Run(30, 0.02f);
        Assert.Equal(1, fired);
    }
}
