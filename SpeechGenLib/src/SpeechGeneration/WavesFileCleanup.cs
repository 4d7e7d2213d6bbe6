namespace SpeechGenLib.SpeechGeneration
{
    using System;
    using System.Collections.Generic;
    using SpeechGenLib.Dialogue;
    using SpeechGenLib.Voices;
    using SpeechGenLib.WaveLists;

    /// <summary>
    /// Adds remove operations to the pending waves list for built waves that no longer match the local dialogue
    /// </summary>
    public class WavesFileCleanup
    {
        private readonly rage.ToolLib.Logging.ILog m_log;
        private readonly ICharacterVoiceRepository m_characterVoiceRepository;
        private readonly IDialogueRepository m_dialogueRepository;

        public WavesFileCleanup(
            rage.ToolLib.Logging.ILog log,
            ICharacterVoiceRepository characterVoiceRepository,
            IDialogueRepository dialogueRepository)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            if (characterVoiceRepository == null)
            {
                throw new ArgumentNullException("characterVoiceRepository");
            }

            if (dialogueRepository == null)
            {
                throw new ArgumentNullException("dialogueRepository");
            }

            m_log = log;
            m_characterVoiceRepository = characterVoiceRepository;
            m_dialogueRepository = dialogueRepository;
        }

        /// <summary>
        /// Cleanup method.  Adds Wave, WaveFolder, Bank operations to the pendingWavesFolder
        /// </summary>
        /// <param name="builtBankFolder">IBankFolder</param>
        /// <param name="pendingBankFolder">IBankFolder</param>
        /// <returns>True if pendingWavesFolder was modified</returns>
        public bool Cleanup(IBankFolder builtBankFolder, IBankFolder pendingBankFolder)
        {
            var modified = false;

            // A null built folder means nothing has been built yet, so nothing can be stale and
            // the pending folder is left untouched.
            if (builtBankFolder == null)
            {
                return modified;
            }

            // Holds the dialogue found for the current bank; it is only read right after a
            // successful TryGetDialogue, so a value left from a previous bank is never used.
            IDialogue localDialogue;
            foreach (var bank in builtBankFolder.Banks)
            {
                // The repository on this application should match the repository
                // that was used to build the waves list
                if (m_dialogueRepository.TryGetDialogue(id: bank.Id, dialogue: out localDialogue))
                {
                    if (this.CleanupBank(dialogue: localDialogue, builtBank: bank, pendingBankFolder: pendingBankFolder))
                    {
                        modified = true;
                    }
                }
                else
                {
                    // No local dialogue has this bank's id, so the whole bank and everything under
                    // it is queued for removal.
                    if (this.DeleteBank(builtBank: bank, pendingBankFolder: pendingBankFolder))
                    {
                        modified = true;
                    }
                }
            }

            return modified;
        }

        /// <summary>
        /// Cleanup method for the Bank level.
        /// </summary>
        /// <param name="dialogue">Local dialogue</param>
        /// <param name="builtBank">Waves list bank</param>
        /// <param name="pendingBankFolder">Pending waves folder bank folder</param>
        /// <returns>True if the pending bank was modified</returns>
        private bool CleanupBank(IDialogue dialogue, IBank builtBank, IBankFolder pendingBankFolder)
        {
            // A pending bank that does not yet exist is created as a modify entry but only
            // attached when something inside it changed, so clean banks leave no empty entries
            // behind.
            var addBank = false;

            IBank pendingBank;
            if (!pendingBankFolder.TryGetBank(id: builtBank.Id, bank: out pendingBank))
            {
                pendingBank = new Bank(log: m_log, name: builtBank.Id, operation: WaveListOperation.modify);
                addBank = true;
            }

            var modified = false;

            IConversationCollection localConversationCollection;
            foreach (var builtWaveFolder in builtBank.WaveFolders)
            {
                // Find the conversation using the conversation GUID
                if (dialogue.TryGetConversationCollection(conversationId: builtWaveFolder.Id, collection: out localConversationCollection))
                {
                    if (this.CleanupConversationWaveFolder(
                        conversationCollection: localConversationCollection, builtWaveFolder: builtWaveFolder, pendingBank: pendingBank))
                    {
                        modified = true;
                    }
                }
                else
                {
                    // The conversation GUID is gone locally, so the conversation folder and all
                    // its character folders and waves are removed.
                    if (this.DeleteWaveFolder(builtWaveFolder: builtWaveFolder, pendingParentWaveFolder: pendingBank))
                    {
                        modified = true;
                    }
                }
            }

            // Adding only when both flags are set avoids attaching the same pending bank twice
            // when one was already present.
            if (modified && addBank)
            {
                pendingBankFolder.Add(wave: pendingBank);
            }

            return modified;
        }

        /// <summary>
        /// Since the conversation levels share Lines, it doesn't matter which level is passed in since they all have been cached
        /// </summary>
        /// <param name="conversationCollection">Collection of single conversations of the same id</param>
        /// <param name="builtWaveFolder">Tuple</param>
        /// <param name="pendingBank">Pending tuple</param>
        /// <returns>Modified flag</returns>
        private bool CleanupConversationWaveFolder(IEnumerable<IConversation> conversationCollection, IWaveFolder builtWaveFolder, IBank pendingBank)
        {
            // Same pattern as the bank level: the pending conversation folder is created lazily
            // and attached only when it actually receives operations.
            var addConversationFolder = false;

            IWaveFolder pendingConversationFolder;
            if (!pendingBank.TryGetWaveFolder(id: builtWaveFolder.Id, waveFolder: out pendingConversationFolder))
            {
                pendingConversationFolder = new WaveFolder(log: m_log, name: builtWaveFolder.Id, operation: WaveListOperation.modify);
                addConversationFolder = true;
            }

            var modified = false;

            // Lines for each character in the conversation
            IEnumerable<KeyValuePair<Guid, IList<ILine>>> lines = BuildListGenerationUtility.CreateCharacterLines(conversationCollection: conversationCollection);

            // Compare character wave folders
            // there should only be 1 match for the parent/conversation id and character id
            foreach (var builtCharacterWaveFolder in builtWaveFolder.WaveFolders)
            {
                IList<ILine> linesMatch = null;
                // Character folders are keyed by character name, not GUID, so each local character
                // GUID is mapped to its name for comparison. A GUID missing from the voice
                // repository yields a null name and never matches.
                foreach (var kvp in lines)
                {
                    // Get the character Guid and compare the local value to the Wave Id
                    var charName = m_characterVoiceRepository.GetCharacterName(characterId: kvp.Key);
                    if (charName == builtCharacterWaveFolder.Id)
                    {
                        linesMatch = kvp.Value;
                        break;
                    }
                }

                // Local conversation match
                if (linesMatch != null && linesMatch.Count > 0)
                {
                    if (this.CleanupCharacterWaveFolder(lines: linesMatch, builtCharacterFolder: builtCharacterWaveFolder, pendingConversationFolder: pendingConversationFolder))
                    {
                        modified = true;
                    }
                }
                else
                {
                    if (this.DeleteWaveFolder(builtWaveFolder: builtCharacterWaveFolder, pendingParentWaveFolder: pendingConversationFolder))
                    {
                        modified = true;
                    }
                }
            }

            if (modified && addConversationFolder)
            {
                pendingBank.Add(wave: pendingConversationFolder);
            }

            return modified;
        }

        /// <summary>
        /// Compare waves in the waves list folder with lines
        /// </summary>
        /// <param name="lines">Lines for one character in one conversation</param>
        /// <param name="builtCharacterFolder">Tuple for the CharacterWaveFolder</param>
        /// <param name="pendingConversationFolder">Pending tuple</param>
        /// <returns>True if the pending folder was modified</returns>
        private bool CleanupCharacterWaveFolder(IEnumerable<ILine> lines, IWaveFolder builtCharacterFolder, IWaveFolder pendingConversationFolder)
        {
            var addCharacterFolder = false;

            IWaveFolder pendingCharacterFolder;
            if (!pendingConversationFolder.TryGetWaveFolder(id: builtCharacterFolder.Id, waveFolder: out pendingCharacterFolder))
            {
                pendingCharacterFolder = new WaveFolder(log: m_log, name: builtCharacterFolder.Id, operation: WaveListOperation.modify);
                addCharacterFolder = true;
            }

            // Set of wave file names the local lines still expect; duplicates collapse, and any
            // built wave not in it is stale.
            var localNames = new HashSet<string>();
            foreach (var line in lines)
            {
                localNames.Add(line.WaveFileName);
            }

            var modified = false;

            // Only removals are queued here: waves that exist locally but were never built are not
            // added by this cleanup.
            foreach (var wave in builtCharacterFolder.Waves)
            {
                if (!localNames.Contains(wave.Id))
                {
                    pendingCharacterFolder.Add(wave: new Wave(log: m_log, name: wave.Id, operation: WaveListOperation.remove));
                    modified = true;
                }
            }

            // Attach the pending character folder only if it was newly created and received at
            // least one removal.
            if (modified && addCharacterFolder)
            {
                pendingConversationFolder.Add(wave: pendingCharacterFolder);
            }

            return modified;
        }

        /// <summary>
        /// Delete the built waves list bank which does not match a Local dialogue
        /// </summary>
        /// <param name="builtBank">Bank from the built waves list</param>
        /// <param name="pendingBankFolder">Pending waves list folder</param>
        /// <returns>Modified</returns>
        private bool DeleteBank(IWaveFolder builtBank, IBankFolder pendingBankFolder)
        {
            // The remove bank is attached even when the built bank is empty, so the pending folder
            // is always modified.
            var bank = new Bank(log: m_log, name: builtBank.Id, operation: WaveListOperation.remove);
            pendingBankFolder.Add(wave: bank);
            this.DeleteWaveFolders(builtWaveFolder: builtBank, pendingWaveFolder: bank);
            return true;
        }

        /// <summary>
        /// Delete a folder of the built waves list that doesn't exist locally
        /// </summary>
        /// <param name="builtWaveFolder">built wave folder</param>
        /// <param name="pendingParentWaveFolder">Parent Pending</param>
        /// <returns>Modified</returns>
        private bool DeleteWaveFolder(IWaveFolder builtWaveFolder, IWaveFolder pendingParentWaveFolder)
        {
            // As with DeleteBank, the remove folder is attached to its parent whatever
            // DeleteWaveFolders returns, so an empty built folder still yields a remove entry
            // and a modification.
            var waveFolder = new WaveFolder(log: m_log, name: builtWaveFolder.Id, operation: WaveListOperation.remove);
            pendingParentWaveFolder.Add(wave: waveFolder);
            this.DeleteWaveFolders(builtWaveFolder: builtWaveFolder, pendingWaveFolder: waveFolder);
            return true;
        }

        /// <summary>
        /// Delete the contents of a folder of the built waves list
        /// </summary>
        /// <param name="builtWaveFolder">built wave folder</param>
        /// <param name="pendingWaveFolder">Pending</param>
        /// <returns>Modified</returns>
        private bool DeleteWaveFolders(IWaveFolder builtWaveFolder, IWaveFolder pendingWaveFolder)
        {
            var modified = false;

            // Add as a remove
            foreach (var tag in builtWaveFolder.Tags)
            {
                pendingWaveFolder.Add(
                    tag: new Tag(
                        log: m_log,
                        name: tag.Id,
                        tagValue: null,
                        operation: WaveListOperation.remove));
                modified = true;
            }

            // Recurses through nested folders; each child remove folder is attached after its own
            // contents have been filled in.
            foreach (var waveFolder in builtWaveFolder.WaveFolders)
            {
                var newWaveFolder = new WaveFolder(
                    log: m_log,
                    name: waveFolder.Id,
                    operation: WaveListOperation.remove);
                // A child folder's modification only counts when it held tags or waves, even
                // though the child remove folder itself is always added.
                if (this.DeleteWaveFolders(builtWaveFolder: waveFolder, pendingWaveFolder: newWaveFolder))
                {
                    modified = true;
                }

                pendingWaveFolder.Add(wave: newWaveFolder);
            }

            if (this.DeleteWaves(builtWaveFolder: builtWaveFolder, pendingWaveFolder: pendingWaveFolder))
            {
                modified = true;
            }

            return modified;
        }

        /// <summary>
        /// Delete all files in the WaveFolder
        /// </summary>
        /// <param name="builtWaveFolder">WavesFiles.Wave, IWaveFolder</param>
        /// <param name="pendingWaveFolder">Pending folder to receive operations</param>
        /// <returns>Modified</returns>
        private bool DeleteWaves(IWaveFolder builtWaveFolder, IWaveFolder pendingWaveFolder)
        {
            var modified = false;
            foreach (var wave in builtWaveFolder.Waves)
            {
                pendingWaveFolder.Add(
                    wave: new Wave(log: m_log, name: wave.Id, operation: WaveListOperation.remove));
                modified = true;
            }

            return modified;
        }
    }
}
