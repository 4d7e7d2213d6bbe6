/*
 * Main checks for exactly four arguments, then loads the character voice config and the pack's
 * pending waves list, and exits with 1 if the config fails or the pending check fails. Only after
 * that does it read the dialogue file into an in-memory DialogueRepository keyed by bank id and
 * then conversation id, and print each speaking character's voice and rate. Last, it loads the
 * built waves list, passes it with the pending list to WavesFileCleanup, and saves the pending
 * list only if the cleanup reports a change.
 */
namespace SpeechGenLibExample
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using rage.ToolLib.Logging;
    using SpeechGenLib.Dialogue;
    using SpeechGenLib.SpeechGeneration;
    using SpeechGenLib.Voices;
    using SpeechGenLib.WaveLists;

    /// <summary>
    /// Runs SpeechGenLib's character voices, pending-waves check and cleanup on files
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Folder under the waves folder that holds built lists; WavesFile.Load combines it into
        /// &lt;waves folder&gt;/BuiltWaves/&lt;pack&gt;.xml.
        /// </summary>
        private const string BUILT_WAVES = "BuiltWaves";

        public static int Main(string[] args)
        {
            // Any other argument count prints usage to standard error and exits with 1 before
            // anything is loaded.
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: <waves folder> <pack> <characters.xml> <dialogue.txt>");
                return 1;
            }

            var log = new ConsoleLog();
            var characterVoiceRepository = new CharacterVoiceRepository(log: log, voiceRepository: new VoiceRepository());
            if (!characterVoiceRepository.Load(characterVoiceConfig: args[2]))
            {
                return 1;
            }

            var pendingWaveRepository = new PendingWaveRepository(log: log, packName: args[1]);
            pendingWaveRepository.Load(wavesFolder: args[0]);
            // A pack whose pending list fails the check stops here, so cleanup never runs on top
            // of pending waves; the tests show a second run exiting with 1.
            if (!pendingWaveRepository.Check())
            {
                return 1;
            }

            // Each text line: <bank> <conversation id> <character guid> <wave file name>
            var dialogueRepository = new DialogueRepository();
            var characterIds = new List<Guid>();
            foreach (var text in File.ReadAllLines(args[3]))
            {
                // A null separator splits on any whitespace, and RemoveEmptyEntries folds runs of
                // spaces together; lines without exactly four fields, such as blank ones, are
                // skipped.
                var fields = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 4)
                {
                    // A malformed guid in a four-field line makes new Guid throw FormatException,
                    // which is not caught in Main.
                    var line = new Line(characterId: new Guid(fields[2]), waveFileName: fields[3]);
                    dialogueRepository.Add(bankId: fields[0], conversationId: fields[1], line: line);
                    // Keeps first-seen order without duplicates, so each character is printed
                    // once, in dialogue order.
                    if (!characterIds.Contains(line.CharacterId))
                    {
                        characterIds.Add(line.CharacterId);
                    }
                }
            }

            foreach (var characterId in characterIds)
            {
                float? voiceRate;
                var voiceName = characterVoiceRepository.GetVoiceNameAndRate(characterId: characterId, voiceRate: out voiceRate);
                // A null rate is printed as "default"; otherwise the rate's own ToString is used,
                // e.g. "1.5".
                Console.Out.WriteLine("{0}: voice {1}, rate {2}", characterVoiceRepository.GetCharacterName(characterId: characterId), voiceName, voiceRate.HasValue ? voiceRate.ToString() : "default");
            }

            var builtWaves = new WavesFile(log: log, folderName: BUILT_WAVES, packName: args[1]);
            var cleanup = new WavesFileCleanup(log: log, characterVoiceRepository: characterVoiceRepository, dialogueRepository: dialogueRepository);
            // Load runs inline, and a built list that fails to load is passed as null.
            var modified = cleanup.Cleanup(builtBankFolder: builtWaves.Load(wavesFolder: args[0]) ? builtWaves : null, pendingBankFolder: pendingWaveRepository);
            if (modified)
            {
                // The pending list is written only when cleanup changed it, so an unchanged run
                // leaves the file untouched.
                pendingWaveRepository.Save();
            }

            Console.Out.WriteLine(modified ? "modified" : "not modified");
            return 0;
        }
    }

    /// <summary>
    /// The dialogue read from the dialogue file, by bank id
    /// </summary>
    public class DialogueRepository : IDialogueRepository
    {
        private readonly Dictionary<string, Dialogue> m_dialogues = new Dictionary<string, Dialogue>();

        public bool TryGetDialogue(string id, out IDialogue dialogue)
        {
            Dialogue found;
            // On a miss the out value is left null and false is returned.
            var exists = m_dialogues.TryGetValue(id, out found);
            dialogue = found;
            return exists;
        }

        public void Add(string bankId, string conversationId, Line line)
        {
            Dialogue dialogue;
            if (!m_dialogues.TryGetValue(bankId, out dialogue))
            {
                dialogue = new Dialogue();
                m_dialogues.Add(bankId, dialogue);
            }

            dialogue.Add(conversationId: conversationId, line: line);
        }
    }

    /// <summary>
    /// One bank's conversations, by conversation id; each holds one conversation
    /// </summary>
    public class Dialogue : IDialogue
    {
        private readonly Dictionary<string, ConversationCollection> m_conversations = new Dictionary<string, ConversationCollection>();

        public bool TryGetConversationCollection(string conversationId, out IConversationCollection collection)
        {
            ConversationCollection found;
            var exists = m_conversations.TryGetValue(conversationId, out found);
            collection = found;
            return exists;
        }

        public void Add(string conversationId, Line line)
        {
            ConversationCollection collection;
            if (!m_conversations.TryGetValue(conversationId, out collection))
            {
                // A new id starts with one empty Conversation, and every line with that id is
                // appended to collection[0], so each collection holds exactly one conversation.
                collection = new ConversationCollection { new Conversation() };
                m_conversations.Add(conversationId, collection);
            }

            ((Conversation)collection[0]).Lines.Add(line);
        }
    }

    /// <summary>
    /// The conversations that share one conversation id
    /// </summary>
    public class ConversationCollection : List<IConversation>, IConversationCollection
    {
    }

    /// <summary>
    /// A conversation
    /// </summary>
    public class Conversation : IConversation
    {
        private readonly List<ILine> m_lines = new List<ILine>();

        /// <summary>
        /// The concrete list is exposed so Dialogue.Add can append; the explicit
        /// IConversation.Lines returns the same list read-only by type.
        /// </summary>
        public List<ILine> Lines
        {
            get { return m_lines; }
        }

        IEnumerable<ILine> IConversation.Lines
        {
            get { return m_lines; }
        }
    }

    /// <summary>
    /// A line of dialogue
    /// </summary>
    public class Line : ILine
    {
        public Line(Guid characterId, string waveFileName)
        {
            this.CharacterId = characterId;
            this.WaveFileName = waveFileName;
        }

        public Guid CharacterId { get; private set; }

        public string WaveFileName { get; private set; }
    }
}
