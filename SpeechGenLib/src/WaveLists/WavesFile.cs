namespace SpeechGenLib.WaveLists
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// The waves list of one pack, kept in &lt;waves folder&gt;/&lt;folder name&gt;/&lt;pack name&gt;.xml
    /// </summary>
    public class WavesFile : IBankFolder
    {
        protected readonly ILog m_log;
        protected readonly string m_packName;
        private readonly string m_folderName;
        private List<Bank> m_banks = new List<Bank>();
        private string m_path;

        /// <summary>
        /// Initializes a new instance of the WavesFile class
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="folderName">Folder of the waves list under the waves folder</param>
        /// <param name="packName">PackName</param>
        public WavesFile(ILog log, string folderName, string packName)
        {
            m_log = log;
            m_folderName = folderName;
            m_packName = packName;
        }

        public bool IsLoaded { get; private set; }

        public IEnumerable<IBank> Items
        {
            get { return m_banks; }
        }

        public IEnumerable<IBank> Banks
        {
            get { return m_banks; }
        }

        /// <summary>
        /// Reads the waves list
        /// </summary>
        /// <param name="wavesFolder">Waves folder</param>
        /// <returns>True if it was read</returns>
        public bool Load(string wavesFolder)
        {
            m_path = Path.Combine(wavesFolder, m_folderName, m_packName + ".xml");
            var banks = new List<Bank>();
            try
            {
                foreach (var element in XDocument.Load(m_path).Root.Elements("Bank"))
                {
                    var bank = new Bank(log: m_log, name: (string)element.Attribute("name"), operation: WaveFolder.ReadOperation(element));
                    bank.Load(element);
                    banks.Add(bank);
                }
            }
            catch (Exception e)
            {
                m_log.Exception(e);
                return false;
            }

            m_banks = banks;
            this.IsLoaded = true;
            return true;
        }

        /// <summary>
        /// Writes the waves list back to the file it was loaded from
        /// </summary>
        public void Save()
        {
            new XElement("Pack", new XAttribute("name", m_packName), m_banks.Select(bank => bank.ToXml())).Save(m_path);
        }

        public bool TryGetBank(string id, out IBank bank)
        {
            bank = m_banks.FirstOrDefault(item => item.Id == id);
            return bank != null;
        }

        public void Add(IBank wave)
        {
            m_banks.Add((Bank)wave);
        }
    }
}
