namespace SpeechGenLib.WaveLists
{
    using System.Collections.Generic;

    /// <summary>
    /// The banks of a waves list
    /// </summary>
    public interface IBankFolder
    {
        IEnumerable<IBank> Banks { get; }

        bool TryGetBank(string id, out IBank bank);

        void Add(IBank wave);
    }
}
