using Xunit;

namespace Tests.Engine
{
    /// <summary>Tests that run the engine stand-in's loop share its static world: they run one at a time.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
