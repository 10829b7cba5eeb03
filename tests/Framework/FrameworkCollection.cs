using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// The part-003 tests that run the engine loop or use the service locator share that global
    /// state, so they run one at a time and apart from other collections.
    /// </summary>
    [CollectionDefinition("Framework", DisableParallelization = true)]
    public class FrameworkCollection
    {
    }
}
