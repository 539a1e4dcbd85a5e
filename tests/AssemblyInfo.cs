using Xunit;

// The engine stand-in is one static world (objects, time, PlayerPrefs), as the engine is: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
