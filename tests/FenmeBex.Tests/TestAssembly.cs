// Windows Forms under Mono is not safe for windows made on several threads at once, so test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
