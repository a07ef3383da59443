using Xunit;

// The tests share process-wide state (Forms, the phone, settings, the certificate store), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
