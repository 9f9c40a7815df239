using Xunit;

// The game keeps static state (singleton lists, the loaded scenarios), so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
