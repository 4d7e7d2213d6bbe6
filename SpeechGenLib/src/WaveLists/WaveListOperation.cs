namespace SpeechGenLib.WaveLists
{
    /// <summary>
    /// Operation on a waves list entry
    /// </summary>
    public enum WaveListOperation
    {
        add,
        modify,
        remove
    }
}
