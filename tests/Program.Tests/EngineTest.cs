// Every test runs the game from a fresh start of the Unity stand-in: its state is global, so tests run one at a time.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
        Host.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
    }

    public void Dispose() { Host.Reset(); }
}
