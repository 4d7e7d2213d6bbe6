/*
 * Defines a bank as a wave folder named "Bank", so it lines up with the Bank elements that
 * WavesFile.Load reads and builds from the pack file.
 */
namespace SpeechGenLib.WaveLists
{
    using rage.ToolLib.Logging;

    /// <summary>
    /// A bank of a waves list
    /// </summary>
    public class Bank : WaveFolder, IBank
    {
        public Bank(ILog log, string name, WaveListOperation? operation)
            : base(log: log, name: name, operation: operation)
        {
        }

        protected override string ElementName
        {
            get { return "Bank"; }
        }
    }
}
