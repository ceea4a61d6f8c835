using Xunit;

// The engine stand-in, like the engine, keeps one scene and one set of preferences per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
