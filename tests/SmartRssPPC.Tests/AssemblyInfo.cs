using Xunit;

// The main window keeps its data in the program's folder and the show manager is shared, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
