/*
 * Holds one named wave with an optional operation, serialised through the folder's shared element
 * builder.
 */
namespace SpeechGenLib.WaveLists
{
    using System.Xml.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// A wave of a waves list
    /// </summary>
    public class Wave
    {
        public Wave(ILog log, string name, WaveListOperation? operation)
        {
            this.Id = name;
            this.Operation = operation;
        }

        public string Id { get; private set; }

        public WaveListOperation? Operation { get; private set; }

        internal XElement ToXml()
        {
            // Produces a Wave element with a name attribute, plus an operation attribute only when
            // Operation has a value.
            return WaveFolder.CreateElement(elementName: "Wave", name: this.Id, operation: this.Operation);
        }
    }
}
