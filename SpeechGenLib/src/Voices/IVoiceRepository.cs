namespace SpeechGenLib.Voices
{
    /// <summary>
    /// The voices installed on this machine
    /// </summary>
    public interface IVoiceRepository
    {
        string DefaultVoiceName { get; }

        /// <summary>
        /// True if the voice is installed; false for null
        /// </summary>
        bool Exists(string voiceName);
    }
}
