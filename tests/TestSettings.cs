using Xunit;

// Several jobs keep static state (the sync wrapper's callbacks, EbookFile's format type, the
// bookmark storage factory, environment folders), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
