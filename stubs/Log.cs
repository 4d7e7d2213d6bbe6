// Stand-in for the log of rage.ToolLib, the maker's library, which can't be had here.
namespace rage.ToolLib.Logging
{
    using System;

    /// <summary>
    /// Log
    /// </summary>
    public interface ILog
    {
        void Write(string message);

        void Warning(string format, params object[] args);

        void Error(string format, params object[] args);

        void Exception(Exception exception);
    }

    /// <summary>
    /// Writes messages to standard output, and warnings, errors and exceptions to standard error
    /// </summary>
    public class ConsoleLog : ILog
    {
        public void Write(string message)
        {
            Console.Out.WriteLine(message);
        }

        public void Warning(string format, params object[] args)
        {
            Console.Error.WriteLine("Warning: " + string.Format(format, args));
        }

        public void Error(string format, params object[] args)
        {
            Console.Error.WriteLine("Error: " + string.Format(format, args));
        }

        public void Exception(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception.Message);
        }
    }
}
