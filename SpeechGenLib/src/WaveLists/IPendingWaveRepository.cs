namespace SpeechGenLib.WaveLists
{
    /// <summary>
    /// Pending wave repository
    /// </summary>
    public interface IPendingWaveRepository
    {
        bool Check();
    }
}
