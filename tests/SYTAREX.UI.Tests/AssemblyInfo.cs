using Xunit;

// WinForms controls share one display and message loop: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
