using Xunit;

// The node, the global store, CUReg's hive and the trace listeners are process-wide: the tests run
// one at a time so one test's node or listener never sees another's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
