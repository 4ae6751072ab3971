using Xunit;

// The program keeps its state in static members, the registry and the clipboard.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
