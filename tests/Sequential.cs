// The plug-in keeps its state in statics and the host stand-in is one static host: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
