namespace SpeechGenLib.Processing
{
    using System;
    using System.IO;
    using System.Speech.Synthesis;

    /// <summary>
    /// Speaks text into a WAV file, faster step by step until the file fits its largest size
    /// </summary>
    public class TextToSpeechFileSizeLimitedProcessor
    {
        private const int NORMAL_RATE = 0;
        private const int FASTEST_RATE = 10;
        private const string FORMAT_SUCCESS = "Generated \"{0}\": {1} bytes at rate {2}";
        private const string FORMAT_TOO_LARGE = "\"{0}\" is larger than {1} bytes even at the fastest rate";

        private readonly string m_voice;
        private readonly string m_fileName;
        private readonly uint m_maxSize;

        /// <summary>
        /// Initializes a new instance of the TextToSpeechFileSizeLimitedProcessor class
        /// </summary>
        /// <param name="voice">Voice name; empty for the default voice</param>
        /// <param name="fileName">WAV file to write</param>
        /// <param name="maxSize">Largest file size in bytes</param>
        public TextToSpeechFileSizeLimitedProcessor(string voice, string fileName, uint maxSize)
        {
            m_voice = voice;
            m_fileName = fileName;
            m_maxSize = maxSize;
        }

        /// <summary>
        /// Gets the error of the last failed Process, or null
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Speaks the text into the file at the slowest rate that fits
        /// </summary>
        /// <param name="text">Text to speak</param>
        /// <param name="success">The file, its size and the rate used</param>
        /// <returns>True if the file fits</returns>
        public bool Process(string text, out string success)
        {
            success = null;
            this.Error = null;
            try
            {
                for (var rate = NORMAL_RATE; rate <= FASTEST_RATE; rate++)
                {
                    using (var synthesizer = new SpeechSynthesizer())
                    {
                        if (!string.IsNullOrEmpty(m_voice))
                        {
                            synthesizer.SelectVoice(m_voice);
                        }

                        synthesizer.Rate = rate;
                        synthesizer.SetOutputToWaveFile(m_fileName);
                        synthesizer.Speak(text);
                    }

                    var size = new FileInfo(m_fileName).Length;
                    if (size <= m_maxSize)
                    {
                        success = string.Format(FORMAT_SUCCESS, m_fileName, size, rate);
                        return true;
                    }
                }

                this.Error = new InvalidOperationException(string.Format(FORMAT_TOO_LARGE, m_fileName, m_maxSize));
            }
            catch (Exception e)
            {
                this.Error = e;
            }

            if (File.Exists(m_fileName))
            {
                File.Delete(m_fileName);
            }

            return false;
        }
    }
}
