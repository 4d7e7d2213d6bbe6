[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Runs code with standard output and standard error captured
    /// </summary>
    internal static class Run
    {
        /// <summary>
        /// Calls a program's entry point as a user runs it
        /// </summary>
        /// <returns>Exit code, standard output, standard error</returns>
        public static Tuple<int, string, string> EntryPoint(string assemblyName, params string[] args)
        {
            var exitCode = 0;
            var output = Capture(() =>
            {
                var result = Assembly.Load(assemblyName).EntryPoint.Invoke(null, new object[] { args });
                exitCode = result == null ? Environment.ExitCode : (int)result;
            });
            return Tuple.Create(exitCode, output.Item1, output.Item2);
        }

        /// <summary>
        /// Runs the action with the console captured
        /// </summary>
        /// <returns>Standard output, standard error</returns>
        public static Tuple<string, string> Capture(Action action)
        {
            var output = new StringWriter();
            var error = new StringWriter();
            var oldOutput = Console.Out;
            var oldError = Console.Error;
            Console.SetOut(output);
            Console.SetError(error);
            Environment.ExitCode = 0;
            try
            {
                action();
                return Tuple.Create(output.ToString(), error.ToString());
            }
            finally
            {
                Console.SetOut(oldOutput);
                Console.SetError(oldError);
                Environment.ExitCode = 0;
            }
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
