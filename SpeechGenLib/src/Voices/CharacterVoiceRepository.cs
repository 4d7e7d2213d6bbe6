/*
 * Loads an XML character configuration into an in-memory map from character Guid to character
 * name, voice name and optional speaking rate, then answers name and voice lookups from that map.
 * Load reads the document and gathers rates from Voice elements first. It then walks the Character
 * elements. Any voice the voice repository does not report as existing is swapped for its default
 * voice, with a warning. Ids that were never loaded get a null name, and the default voice with no
 * rate. The map is never cleared, so each Load adds to what earlier calls stored.
 */
namespace SpeechGenLib.Voices
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using rage.ToolLib.Logging;

    /// <summary>
    /// Repository for Character Guids
    /// </summary>
    public class CharacterVoiceRepository : ICharacterVoiceRepository
    {
        private const string FORMAT_DEFAULT_VOICE_USED = "Voice not specified for character: \"{0}\". Using default voice: \"{1}\".";
        private const string FORMAT_DEFAULT_VOICE_USED_INSTEAD = "Voice: \"{0}\" is not installed on this machine. Using voice: \"{1}\" instead.";
        private const string LOADING_CHARACTERS = "Loading characters...";

        private readonly ILog m_log;
        private readonly IDictionary<Guid, CharacterVoice> m_lookup;
        private readonly IVoiceRepository m_voiceRepository;

        public CharacterVoiceRepository(
            ILog log,
            IVoiceRepository voiceRepository)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            if (voiceRepository == null)
            {
                throw new ArgumentNullException("voiceRepository");
            }

            m_log = log;
            m_voiceRepository = voiceRepository;
            m_lookup = new Dictionary<Guid, CharacterVoice>();
        }

        /// <summary>
        /// A known character's rate may itself be null, so callers must handle a null rate in both
        /// branches.
        /// </summary>
        public string GetVoiceNameAndRate(Guid characterId, out float? voiceRate)
        {
            voiceRate = default(float?);

            CharacterVoice characterVoice;
            if (m_lookup.TryGetValue(characterId, out characterVoice))
            {
                voiceRate = characterVoice.VoiceRate;
                return characterVoice.VoiceName;
            }
            else
            {
                return m_voiceRepository.DefaultVoiceName;
            }
        }

        /// <summary>
        /// The name returned is the upper-cased form stored by ParseAttributes, so callers
        /// comparing it with other ids must use upper case too.
        /// </summary>
        public string GetCharacterName(Guid characterId)
        {
            CharacterVoice characterVoice;
            if (m_lookup.TryGetValue(characterId, out characterVoice))
            {
                return characterVoice.CharacterName;
            }

            return null;
        }

        /// <summary>
        /// Returns false, after logging the exception, when the path cannot be opened or is not
        /// well-formed XML; otherwise the result reflects whether every Character element had a
        /// readable Guid.
        /// </summary>
        public bool Load(string characterVoiceConfig)
        {
            m_log.Write(LOADING_CHARACTERS);
            XDocument characterVoiceDocument;
            try
            {
                characterVoiceDocument = XDocument.Load(characterVoiceConfig);
            }
            catch (Exception e)
            {
                m_log.Exception(e);
                return false; 
            }

            // Rates are gathered before characters because CreateLookup looks each character's
            // voice up in them.
            return this.CreateLookup(document: characterVoiceDocument, voiceRates: GetVoiceRates(document: characterVoiceDocument));
        }

        private bool CreateLookup(XContainer document, IDictionary<string, float?> voiceRates)
        {
            var parsed = true;
            var defaultVoiceName = m_voiceRepository.DefaultVoiceName;

            foreach (var element in document.Descendants(CharacterParseTokens.Character.ToString()))
            {
                Guid id;
                string characterName, voiceName;
                ParseAttributes(characterElement: element, id: out id, characterName: out characterName, voiceName: out voiceName);

                // Parsing stops at the first Character without a usable Guid; characters already
                // added stay in the lookup, and later ones are never read.
                if (id == Guid.Empty)
                {
                    parsed = false;
                    break;
                }

                var voiceRate = default(float?);
                // A character that falls back to the default voice gets no rate, because rates are
                // only looked up in the else branch.
                if (!m_voiceRepository.Exists(voiceName: voiceName))
                {
                    this.WriteWarning(defaultVoiceName: defaultVoiceName, voiceName: voiceName, characterName: characterName);
                    voiceName = defaultVoiceName;
                }
                else
                {
                    // TryGetValue leaves voiceRate null when the voice had no Voice element.
                    voiceRates.TryGetValue(key: voiceName, value: out voiceRate);
                }

                // Dictionary.Add throws ArgumentException for a Guid already present, including
                // one loaded by an earlier Load call, and this is not caught.
                m_lookup.Add(
                    id,
                    new CharacterVoice(
                        characterName: characterName,
                        voiceName: voiceName,
                        voiceRate: voiceRate));
            }

            m_log.Write(string.Empty);
            return parsed;
        }

        /// <summary>
        /// Keys are each Voice element's text, not an attribute. Parsed rates are clamped to 0
        /// through 3, so "5" becomes 3 and "-1" becomes 0. A missing or unparsable rate yields
        /// null, and two Voice elements with the same text make Add throw.
        /// </summary>
        private static IDictionary<string, float?> GetVoiceRates(XContainer document)
        {
            var rates = new Dictionary<string, float?>();
            foreach (var element in document.Descendants(CharacterParseTokens.Voice.ToString()))
            {
                var attribute = element.Attribute(CharacterParseTokens.rate.ToString());
                if (attribute != null)
                {
                    float result;
                    if (float.TryParse(s: attribute.Value, result: out result))
                    {
                        rates.Add(element.Value, Math.Min(Math.Max(result, 0f), 3f));
                    }
                    else
                    {
                        rates.Add(key: element.Value, value: default(float?));
                    }
                }
                else
                {
                    rates.Add(key: element.Value, value: default(float?));
                }
            }

            return rates;
        }

        private void WriteWarning(string defaultVoiceName, string voiceName, string characterName)
        {
            // An empty name means the character's element supplied no voice; otherwise the named
            // voice failed the Exists check.
            if (string.IsNullOrEmpty(voiceName))
            {
                m_log.Warning(format: FORMAT_DEFAULT_VOICE_USED, args: new object[] { characterName, defaultVoiceName });
            }
            else
            {
                m_log.Warning(format: FORMAT_DEFAULT_VOICE_USED_INSTEAD, args: new object[] { voiceName, defaultVoiceName });
            }
        }

        private static void ParseAttributes(
            XElement characterElement,
            out Guid id,
            out string characterName,
            out string voiceName)
        {
            // These defaults matter: if no Guid attribute parses, id stays Guid.Empty, which
            // CreateLookup treats as a parse failure.
            id = Guid.Empty;
            characterName = null;
            voiceName = null;

            foreach (var attribute in characterElement.Attributes())
            {
                // Enum.Parse throws for attribute names outside CharacterParseTokens, and new Guid
                // throws on a malformed value. The empty catch skips just that attribute, so a bad
                // Guid leaves id empty. Name matching ignores case, so "GUID" and "guid" both
                // match.
                try
                {
                    switch ((CharacterParseTokens)Enum.Parse(enumType: typeof(CharacterParseTokens), value: attribute.Name.ToString(), ignoreCase: true))
                    {
                        case CharacterParseTokens.Guid:
                            id = new Guid(attribute.Value);
                            break;
                        case CharacterParseTokens.Name:
                            characterName = attribute.Value.ToUpper();
                            break;
                        case CharacterParseTokens.Voice:
                            // An empty Voice attribute is treated like a missing one, leaving
                            // voiceName null so the "not specified" warning is used.
                            if (!string.IsNullOrEmpty(attribute.Value))
                            {
                                voiceName = attribute.Value;
                            }

                            break;
                    }
                }
                catch
                {
                }
            }
        }
    }
}
