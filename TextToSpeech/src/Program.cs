/*
 * Command-line entry point that reads voice, output filename, maximum size and text flags, then
 * passes them to a size-limited text-to-speech processor. With no arguments it only prints usage.
 * A missing filename, size or text, or a size that will not parse, writes an error to standard
 * error, sets exit code -1 and stops before any generation. On success the processor's message
 * goes to standard output; on failure the filename and any captured error message go to standard
 * error.
 */
using System;
using SpeechGenLib.Processing;
using rage.ToolLib.CmdLine;

namespace TextToSpeech
{
    class Program
    {
        static void Main(string[] args)
        {
            // Grab the flags passed on
            CmdLineParser cmdLineParser = new CmdLineParser( args );
            // With no arguments the help is printed and the exit code is left unchanged.
            if ( cmdLineParser.Arguments.Count == 0 )
            {
                displayHelp();
            }
            else
            {
                string sVoice = "", sFilename = "", sText = "";
                uint uSize = 0;


                if (cmdLineParser.Arguments.ContainsKey("v")) // Optional
                {
                    // A value of exactly "true" is ignored, so sVoice stays empty and the
                    // processor gets no voice name.
                    if (!cmdLineParser.Arguments["v"].Equals("true"))
                    {
                        sVoice = cmdLineParser.Arguments["v"];
                    }
                }
                
                // The required flags are checked in the order f, s, t, so only the first missing
                // one is reported.
                if (cmdLineParser.Arguments.ContainsKey("f"))
                {
                    sFilename = cmdLineParser.Arguments["f"];
                }
                else
                {
                    System.Console.Error.WriteLine("No filename specified");
                    System.Environment.ExitCode = -1;
                    return;
                }


                if (cmdLineParser.Arguments.ContainsKey("s"))
                {
                    try
                    {
                        // UInt32.Parse throws on input such as "abc", "-5" or anything above
                        // 4294967295, and every such case is caught below.
                        uSize = UInt32.Parse(cmdLineParser.Arguments["s"]);
                    }
                    catch
                    {
                        System.Console.Error.WriteLine("Size could not be converted into a number");
                        System.Environment.ExitCode = -1;
                        return;
                    }

                }
                else
                {
                    System.Console.Error.WriteLine("No max size specified");
                    System.Environment.ExitCode = -1;
                    return;
                }
                
                if (cmdLineParser.Arguments.ContainsKey("t"))
                {
                    sText = cmdLineParser.Arguments["t"];
                }
                else
                {
                    System.Console.Error.WriteLine("No text specified");
                    System.Environment.ExitCode = -1;
                    return;
                }

                // Generate
                TextToSpeechFileSizeLimitedProcessor ttsP = new TextToSpeechFileSizeLimitedProcessor( sVoice, sFilename, uSize);

                string sSuccess;
                if (!ttsP.Process(sText, out sSuccess))
                {
                    System.Console.Error.WriteLine("Error generating " + sFilename);
                    // Error is checked for null because a failed Process call may leave it unset.
                    if (ttsP.Error != null)
                    {
                        System.Console.Error.WriteLine(ttsP.Error.Message);
                    }
                    System.Environment.ExitCode = -1;
                }
                else
                {
                    System.Console.Out.WriteLine(sSuccess);
                }
            }
            
        }

        private static void displayHelp()
        {
            System.Console.Out.WriteLine("Options:");
            System.Console.Out.WriteLine("     -v voice");
            System.Console.Out.WriteLine("     -f filename");
            System.Console.Out.WriteLine("     -s max file size");
            System.Console.Out.WriteLine("     -t text");
        }
    }
}
