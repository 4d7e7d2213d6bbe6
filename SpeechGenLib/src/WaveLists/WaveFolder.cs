/*
 * Models a tree of wave folders, each holding child folders, waves and tags, and converts that
 * tree to and from XML. Load walks an element's children, builds nested folders recursively, and
 * appends folders, waves and tags in document order; ToXml rebuilds an element from those lists.
 * Both directions share CreateElement and ReadOperation, so the name and optional operation
 * attributes are written and read the same way for every node type.
 */
namespace SpeechGenLib.WaveLists
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// A folder of a waves list
    /// </summary>
    public class WaveFolder : IWaveFolder
    {
        private readonly ILog m_log;
        private readonly List<WaveFolder> m_waveFolders = new List<WaveFolder>();
        private readonly List<Wave> m_waves = new List<Wave>();
        private readonly List<Tag> m_tags = new List<Tag>();

        public WaveFolder(ILog log, string name, WaveListOperation? operation)
        {
            m_log = log;
            this.Id = name;
            this.Operation = operation;
        }

        public string Id { get; private set; }

        public WaveListOperation? Operation { get; private set; }

        public IEnumerable<IWaveFolder> WaveFolders
        {
            get { return m_waveFolders; }
        }

        public IEnumerable<Wave> Waves
        {
            get { return m_waves; }
        }

        public IEnumerable<Tag> Tags
        {
            get { return m_tags; }
        }

        protected virtual string ElementName
        {
            get { return "WaveFolder"; }
        }

        /// <summary>
        /// Searches only direct child folders and compares Id with ordinal string equality; with
        /// duplicate ids the first one added wins.
        /// </summary>
        public bool TryGetWaveFolder(string id, out IWaveFolder waveFolder)
        {
            waveFolder = m_waveFolders.FirstOrDefault(folder => folder.Id == id);
            return waveFolder != null;
        }

        /// <summary>
        /// Only WaveFolder instances are accepted; any other IWaveFolder makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void Add(IWaveFolder wave)
        {
            m_waveFolders.Add((WaveFolder)wave);
        }

        public void Add(Wave wave)
        {
            m_waves.Add(wave);
        }

        public void Add(Tag tag)
        {
            m_tags.Add(tag);
        }

        internal static XElement CreateElement(string elementName, string name, WaveListOperation? operation)
        {
            // XAttribute rejects a null value, so name must not be null here.
            var element = new XElement(elementName, new XAttribute("name", name));
            if (operation.HasValue)
            {
                element.Add(new XAttribute("operation", operation.Value));
            }

            return element;
        }

        internal static WaveListOperation? ReadOperation(XElement element)
        {
            var attribute = element.Attribute("operation");
            // A missing attribute yields null; otherwise the text is parsed case-sensitively with
            // Enum.Parse, which throws on text it cannot parse.
            return attribute == null ? default(WaveListOperation?) : (WaveListOperation)Enum.Parse(typeof(WaveListOperation), attribute.Value);
        }

        /// <summary>
        /// Reads the folders, waves and tags under the element
        /// </summary>
        internal void Load(XElement element)
        {
            // Elements other than WaveFolder, Wave and Tag are skipped, and existing children are
            // kept, so calling Load twice appends duplicates.
            foreach (var child in element.Elements())
            {
                var name = (string)child.Attribute("name");
                switch (child.Name.LocalName)
                {
                    case "WaveFolder":
                        var waveFolder = new WaveFolder(log: m_log, name: name, operation: ReadOperation(child));
                        waveFolder.Load(child);
                        this.Add(wave: waveFolder);
                        break;
                    case "Wave":
                        this.Add(wave: new Wave(log: m_log, name: name, operation: ReadOperation(child)));
                        break;
                    case "Tag":
                        this.Add(tag: new Tag(log: m_log, name: name, tagValue: (string)child.Attribute("value"), operation: ReadOperation(child)));
                        break;
                }
            }
        }

        internal XElement ToXml()
        {
            var element = CreateElement(elementName: this.ElementName, name: this.Id, operation: this.Operation);
            // Children are grouped by kind, so input ordered Wave, WaveFolder, Tag is written back
            // as WaveFolder, Wave, Tag.
            element.Add(m_waveFolders.Select(folder => folder.ToXml()));
            element.Add(m_waves.Select(wave => wave.ToXml()));
            element.Add(m_tags.Select(tag => tag.ToXml()));
            return element;
        }
    }
}
