// The app keeps static state (Ioc, SystemConfiguration): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
