// Stand-in for System.Speech.Synthesis, the Windows speech API, which does not run here: it hands
// the work to Debian's espeak-ng program, whose language codes are the voice names.
namespace System.Speech.Synthesis
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;

    /// <summary>
    /// Speaks text into a WAV file by running espeak-ng
    /// </summary>
    public class SpeechSynthesizer : IDisposable
    {
        private const string DEFAULT_VOICE = "en";
        private const double NORMAL_WORDS_PER_MINUTE = 175;

        private string m_voiceName = DEFAULT_VOICE;
        private string m_outputPath;

        /// <summary>
        /// Gets or sets the rate, from -10 to 10; 0 is normal
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// Gets the selected voice
        /// </summary>
        public VoiceInfo Voice
        {
            get { return new VoiceInfo(name: m_voiceName); }
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            var voices = new List<InstalledVoice>();
            var names = new HashSet<string>();
            var lines = Run(arguments: new[] { "--voices" }).Split('\n');
            // The first line holds the column headings; the second column is the language code.
            for (var i = 1; i < lines.Length; i++)
            {
                var columns = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (columns.Length > 1 && names.Add(columns[1]))
                {
                    voices.Add(new InstalledVoice(new VoiceInfo(name: columns[1])));
                }
            }

            return voices.AsReadOnly();
        }

        public void SelectVoice(string name)
        {
            foreach (var voice in this.GetInstalledVoices())
            {
                if (voice.VoiceInfo.Name == name)
                {
                    m_voiceName = name;
                    return;
                }
            }

            throw new ArgumentException(string.Format("Voice \"{0}\" is not installed.", name), "name");
        }

        public void SetOutputToWaveFile(string path)
        {
            m_outputPath = path;
        }

        public void Speak(string textToSpeak)
        {
            // Faster for higher rates: rate 10 is three times, and rate -10 a third of, the normal speed.
            var wordsPerMinute = (int)(NORMAL_WORDS_PER_MINUTE * Math.Pow(3, this.Rate / 10.0));
            Run(arguments: new[] { "-v", m_voiceName, "-s", wordsPerMinute.ToString(), "-w", m_outputPath, textToSpeak });
        }

        public void Dispose()
        {
        }

        private static string Run(string[] arguments)
        {
            var startInfo = new ProcessStartInfo("espeak-ng")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using (var process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // espeak-ng reports a file it can't write on standard error, with exit code 0.
                if (process.ExitCode != 0 || error.Result.Length > 0)
                {
                    throw new InvalidOperationException("espeak-ng failed: " + error.Result.Trim());
                }

                return output;
            }
        }
    }

    /// <summary>
    /// A voice installed on this machine
    /// </summary>
    public class InstalledVoice
    {
        public InstalledVoice(VoiceInfo voiceInfo)
        {
            this.VoiceInfo = voiceInfo;
        }

        public VoiceInfo VoiceInfo { get; private set; }
    }

    /// <summary>
    /// A voice's description
    /// </summary>
    public class VoiceInfo
    {
        public VoiceInfo(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
