using Xunit;

// The plug-ins share Mono's WinForms, the host's static state and the machine's ports: the test
// classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
