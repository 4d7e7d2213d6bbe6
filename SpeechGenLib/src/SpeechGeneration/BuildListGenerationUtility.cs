namespace SpeechGenLib.SpeechGeneration
{
    using System;
    using System.Collections.Generic;
    using SpeechGenLib.Dialogue;

    /// <summary>
    /// Helpers for building waves lists
    /// </summary>
    public static class BuildListGenerationUtility
    {
        /// <summary>
        /// Groups the conversations' lines by the speaking character's Guid
        /// </summary>
        /// <param name="conversationCollection">Conversations</param>
        /// <returns>Lines by character Guid</returns>
        public static IDictionary<Guid, IList<ILine>> CreateCharacterLines(IEnumerable<IConversation> conversationCollection)
        {
            var characterLines = new Dictionary<Guid, IList<ILine>>();
            foreach (var conversation in conversationCollection)
            {
                foreach (var line in conversation.Lines)
                {
                    IList<ILine> lines;
                    if (!characterLines.TryGetValue(line.CharacterId, out lines))
                    {
                        lines = new List<ILine>();
                        characterLines.Add(line.CharacterId, lines);
                    }

                    lines.Add(line);
                }
            }

            return characterLines;
        }
    }
}
