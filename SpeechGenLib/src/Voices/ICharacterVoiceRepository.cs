/*
 * Contract for mapping a character Guid to its name, and to its voice name plus optional rate.
 */
namespace SpeechGenLib.Voices
{
    using System;

    /// <summary>
    /// Repository for Character Guids
    /// </summary>
    public interface ICharacterVoiceRepository
    {
        string GetVoiceNameAndRate(Guid characterId, out float? voiceRate);

        string GetCharacterName(Guid characterId);

        bool Load(string characterVoiceConfig);
    }
}
