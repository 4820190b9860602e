using Xunit;

// Xamarin.Forms, the app's settings and the licence state are static: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
