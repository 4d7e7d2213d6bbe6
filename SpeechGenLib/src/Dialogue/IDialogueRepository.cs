namespace SpeechGenLib.Dialogue
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The local dialogue, by bank id; handed in by the library's caller
    /// </summary>
    public interface IDialogueRepository
    {
        bool TryGetDialogue(string id, out IDialogue dialogue);
    }

    /// <summary>
    /// One dialogue's conversations, by conversation id
    /// </summary>
    public interface IDialogue
    {
        bool TryGetConversationCollection(string conversationId, out IConversationCollection collection);
    }

    /// <summary>
    /// The conversations that share one conversation id
    /// </summary>
    public interface IConversationCollection : IEnumerable<IConversation>
    {
    }

    /// <summary>
    /// A conversation
    /// </summary>
    public interface IConversation
    {
        IEnumerable<ILine> Lines { get; }
    }

    /// <summary>
    /// A line of dialogue
    /// </summary>
    public interface ILine
    {
        /// <summary>
        /// Gets the Guid of the speaking character
        /// </summary>
        Guid CharacterId { get; }

        string WaveFileName { get; }
    }
}
