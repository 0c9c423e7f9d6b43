using Xunit;

// The program keeps its state in static classes (Config, Program, DataBase): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
