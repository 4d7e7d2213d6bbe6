/*
 * Holds a character's name, voice name and optional voice rate, all set once by the constructor
 * since the setters are private; a null rate means none was given.
 */
namespace SpeechGenLib.Voices
{
    /// <summary>
    /// A character's name, voice and voice rate
    /// </summary>
    public class CharacterVoice
    {
        public CharacterVoice(string characterName, string voiceName, float? voiceRate)
        {
            this.CharacterName = characterName;
            this.VoiceName = voiceName;
            this.VoiceRate = voiceRate;
        }

        public string CharacterName { get; private set; }

        public string VoiceName { get; private set; }

        public float? VoiceRate { get; private set; }
    }
}
