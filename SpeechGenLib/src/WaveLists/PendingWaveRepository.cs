namespace SpeechGenLib.WaveLists
{
    using System.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// Pending wave repository
    /// </summary>
    public class PendingWaveRepository : WavesFile, IPendingWaveRepository
    {
        private const string FORMAT_WAVES_ARE_PENDING = "There are pending waves for pack: \"{0}\". Run this tool again after they have been built.";
        private const string PENDING_WAVES = "PendingWaves";

        /// <summary>
        /// Initializes a new instance of the PendingWaveRepository class
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="packName">PackName</param>
        public PendingWaveRepository(ILog log, string packName)
            : base(log: log, folderName: PENDING_WAVES, packName: packName)
        {
        }

        /// <summary>
        /// Do not generate until the pending waves have been built
        /// </summary>
        /// <returns>True if there are no pending waves</returns>
        public bool Check()
        {
            // An unloaded pending list is treated as not clear, so generation is blocked rather
            // than assumed safe.
            if (!this.IsLoaded)
            {
                return false;
            }

            // Any queued item, of whatever operation, blocks generation until the pending waves
            // are built.
            if (this.Items.Count() > 0)
            {
                m_log.Error(format: FORMAT_WAVES_ARE_PENDING, args: new object[] { m_packName });
                return false;
            }

            return true;
        }
    }
}
