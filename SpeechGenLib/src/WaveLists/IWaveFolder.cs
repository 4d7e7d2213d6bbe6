namespace SpeechGenLib.WaveLists
{
    using System.Collections.Generic;

    /// <summary>
    /// A folder of a waves list, holding folders, waves and tags
    /// </summary>
    public interface IWaveFolder
    {
        string Id { get; }

        IEnumerable<IWaveFolder> WaveFolders { get; }

        IEnumerable<Wave> Waves { get; }

        IEnumerable<Tag> Tags { get; }

        bool TryGetWaveFolder(string id, out IWaveFolder waveFolder);

        void Add(IWaveFolder wave);

        void Add(Wave wave);

        void Add(Tag tag);
    }

    /// <summary>
    /// A bank of a waves list
    /// </summary>
    public interface IBank : IWaveFolder
    {
    }
}
