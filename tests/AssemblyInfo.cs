using Xunit;

// The game keeps static singletons (Instance, SingletonComponent<T>), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
