using Xunit;

/// <summary>
/// Tests that run frames of the engine stand-in's player loop (one loop for the whole process) run in
/// this collection, one at a time and after the tests that may run in parallel.
/// </summary>
[CollectionDefinition("PlayerLoop", DisableParallelization = true)]
public class PlayerLoopCollection
{
}
