/*
 * Holds one named tag of a wave folder, with an optional value and operation, and writes it out as
 * a Tag element.
 */
namespace SpeechGenLib.WaveLists
{
    using System.Xml.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// A tag of a waves list folder
    /// </summary>
    public class Tag
    {
        public Tag(ILog log, string name, string tagValue, WaveListOperation? operation)
        {
            this.Id = name;
            this.Value = tagValue;
            this.Operation = operation;
        }

        public string Id { get; private set; }

        public string Value { get; private set; }

        public WaveListOperation? Operation { get; private set; }

        internal XElement ToXml()
        {
            var element = WaveFolder.CreateElement(elementName: "Tag", name: this.Id, operation: this.Operation);
            // A null value leaves the value attribute out, so the element carries only the name
            // and, if set, the operation.
            if (this.Value != null)
            {
                element.Add(new XAttribute("value", this.Value));
            }

            return element;
        }
    }
}
