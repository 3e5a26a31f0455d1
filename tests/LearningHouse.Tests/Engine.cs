// Test helper: a fresh engine for each test (tests share the engine's statics, so they run one at a time).
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest()
    {
        Host.Reset();
        Host.Echo = false;
    }
}
