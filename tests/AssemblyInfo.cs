using Xunit;

// The tests share one database and the IOC rates that CalculoIOC keeps for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
