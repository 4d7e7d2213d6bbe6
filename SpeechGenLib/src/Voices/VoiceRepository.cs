namespace SpeechGenLib.Voices
{
    using System.Collections.Generic;
    using System.Speech.Synthesis;

    /// <summary>
    /// The voices installed on this machine, as the speech synthesizer reports them
    /// </summary>
    public class VoiceRepository : IVoiceRepository
    {
        private readonly HashSet<string> m_voiceNames = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the VoiceRepository class
        /// </summary>
        public VoiceRepository()
        {
            using (var synthesizer = new SpeechSynthesizer())
            {
                foreach (var voice in synthesizer.GetInstalledVoices())
                {
                    m_voiceNames.Add(voice.VoiceInfo.Name);
                }

                this.DefaultVoiceName = synthesizer.Voice.Name;
            }
        }

        public string DefaultVoiceName { get; private set; }

        public bool Exists(string voiceName)
        {
            return voiceName != null && m_voiceNames.Contains(voiceName);
        }
    }
}
