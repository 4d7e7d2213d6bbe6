// Stand-in for the command-line parser of rage.ToolLib, the maker's library, which can't be had here.
namespace rage.ToolLib.CmdLine
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads "-key value" pairs; a key with no value is stored as "true"
    /// </summary>
    public class CmdLineParser
    {
        /// <summary>
        /// Initializes a new instance of the CmdLineParser class
        /// </summary>
        /// <param name="args">Command-line arguments</param>
        public CmdLineParser(string[] args)
        {
            this.Arguments = new Dictionary<string, string>();
            for (var i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("-"))
                {
                    continue;
                }

                var key = args[i].Substring(1);
                var value = "true";
                if (i + 1 < args.Length && !args[i + 1].StartsWith("-"))
                {
                    value = args[++i];
                }

                this.Arguments[key] = value;
            }
        }

        /// <summary>
        /// Gets the arguments by key, without the dash
        /// </summary>
        public IDictionary<string, string> Arguments { get; private set; }
    }
}
