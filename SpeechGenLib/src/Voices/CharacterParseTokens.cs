namespace SpeechGenLib.Voices
{
    /// <summary>
    /// Element and attribute names of the character voice config
    /// </summary>
    public enum CharacterParseTokens
    {
        Character,
        Voice,
        Guid,
        Name,
        rate
    }
}
