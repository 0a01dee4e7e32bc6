// The app keeps static state (Ioc, SystemConfiguration): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SylaTra.Tests
{
    static class TestOutput
    {
        /// <summary>
        /// The app's log lines go nowhere under test: the test host's standard output is a pipe,
        /// and a write to it once held a test for good (a hang dump showed it in Console.WriteLine).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Silence() => System.Console.SetOut(System.IO.TextWriter.Null);
    }
}
