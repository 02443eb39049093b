using Xunit;

namespace Game.Tests
{
    /// <summary>Tests that run the engine in this process share its static state, so they run one at a time.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }
}
