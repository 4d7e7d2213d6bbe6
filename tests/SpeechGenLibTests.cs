/*
 * Three xUnit facts run against real temp-folder files and the espeak-ng voices. They cover
 * character voice lookup with fallbacks, the pending-waves check for empty, full and missing
 * lists, and three runs of the example program's entry point. In the last fact each run depends on
 * the files the run before it wrote. Run.Capture swaps the console streams, so the warnings these
 * facts look for are read from captured standard error.
 */
namespace Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using rage.ToolLib.Logging;
    using SpeechGenLib.Voices;
    using SpeechGenLib.WaveLists;
    using Xunit;

    public class SpeechGenLibTests
    {
        /// <summary>
        /// Fixed guids let the config XML and the assertions name the same characters.
        /// </summary>
        private static readonly Guid ALICE = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid BOB = new Guid("22222222-2222-2222-2222-222222222222");

        [Fact]
        public void CharacterVoicesComeFromConfigWithDefaultsForUnknownVoicesAndCharacters()
        {
            var folder = Run.TempFolder();
            var config = Path.Combine(folder, "characters.xml");
            // The Voice element gives en-us a rate of 5; Alice uses the installed en-us voice, and
            // Bob names a voice that is not installed.
            File.WriteAllText(config, "<Characters><Voice rate=\"5\">en-us</Voice>"
                + "<Character guid=\"" + ALICE + "\" name=\"Alice\" voice=\"en-us\"/>"
                + "<Character guid=\"" + BOB + "\" name=\"Bob\" voice=\"no-such-voice\"/></Characters>");
            var repository = new CharacterVoiceRepository(new ConsoleLog(), new VoiceRepository());
            var error = Run.Capture(() => Assert.True(repository.Load(config))).Item2;

            float? rate;
            Assert.Equal("en-us", repository.GetVoiceNameAndRate(ALICE, out rate));
            // The rate of 5 from the config is expected back as 3, and the name "Alice" as
            // upper-case "ALICE".
            Assert.Equal(3f, rate);
            Assert.Equal("ALICE", repository.GetCharacterName(ALICE));
            // Bob's uninstalled voice falls back to the synthesizer default "en" with no rate, and
            // loading logs a warning on standard error.
            Assert.Equal("en", repository.GetVoiceNameAndRate(BOB, out rate));
            Assert.Null(rate);
            Assert.Contains("Voice: \"no-such-voice\" is not installed", error);
            Assert.Equal("en", repository.GetVoiceNameAndRate(Guid.NewGuid(), out rate));

            // Unclosed XML makes Load return false instead of throwing.
            File.WriteAllText(config, "<Characters>");
            Assert.False(new CharacterVoiceRepository(new ConsoleLog(), new VoiceRepository()).Load(config));
        }

        [Fact]
        public void PendingCheckPassesOnlyForALoadedEmptyList()
        {
            var folder = Run.TempFolder();
            // Pending lists live in <folder>/PendingWaves/<pack>.xml, and the pack name passed in
            // picks the file.
            var pendingFolder = Directory.CreateDirectory(Path.Combine(folder, "PendingWaves")).FullName;
            File.WriteAllText(Path.Combine(pendingFolder, "EMPTY.xml"), "<Pack name=\"EMPTY\"/>");
            File.WriteAllText(Path.Combine(pendingFolder, "FULL.xml"), "<Pack name=\"FULL\"><Bank name=\"B\" operation=\"remove\"/></Pack>");
            var log = new ConsoleLog();
            var error = Run.Capture(() =>
            {
                var empty = new PendingWaveRepository(log, "EMPTY");
                Assert.True(empty.Load(folder) && empty.Check());

                var full = new PendingWaveRepository(log, "FULL");
                Assert.True(full.Load(folder));
                Assert.False(full.Check());

                // A missing list fails both Load and Check, so a pack without a pending file
                // cannot pass the check.
                var missing = new PendingWaveRepository(log, "MISSING");
                Assert.False(missing.Load(folder));
                Assert.False(missing.Check());
            }).Item2;
            Assert.Contains("There are pending waves for pack: \"FULL\"", error);
        }

        [Fact]
        public void ExampleQueuesRemovesForStaleBuiltWavesThenStopsAtPendingCheck()
        {
            var folder = Run.TempFolder();
            // The sample files are copied to a fresh temp folder because each run rewrites the
            // pending list.
            var sample = Path.Combine(AppContext.BaseDirectory, "sample");
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(folder, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            var args = new[] { Path.Combine(folder, "waves"), "PACK", Path.Combine(folder, "characters.xml"), Path.Combine(folder, "dialogue.txt") };
            var result = Run.EntryPoint("SpeechGenLibExample", args);

            Assert.Equal(0, result.Item1);
            Assert.Contains("ALICE: voice en-us, rate 1.5", result.Item2);
            Assert.Contains("modified", result.Item2);
            var pending = XDocument.Load(Path.Combine(folder, "waves", "PendingWaves", "PACK.xml"));
            Func<string, string, XElement> find = (element, name) => pending.Descendants(element).SingleOrDefault(e => (string)e.Attribute("name") == name);
            // The stale bank and waves are queued as removes, every ancestor folder of a removed
            // wave below Pack is marked modify, and the live wave ALICE_1.WAV is not queued at
            // all.
            Assert.Equal("remove", (string)find("Bank", "OLD_BANK").Attribute("operation"));
            Assert.Equal("remove", (string)find("Wave", "ALICE_0.WAV").Attribute("operation"));
            var stale = find("Wave", "ALICE_OLD.WAV");
            Assert.Equal("remove", (string)stale.Attribute("operation"));
            Assert.Equal(new[] { "modify", "modify", "modify" }, stale.Ancestors().Where(e => e.Name != "Pack").Select(e => (string)e.Attribute("operation")));
            Assert.Null(find("Wave", "ALICE_1.WAV"));

            // The first run left removes in the pending list, so this run fails the check and
            // exits with 1.
            result = Run.EntryPoint("SpeechGenLibExample", args);

            Assert.Equal(1, result.Item1);
            Assert.Contains("There are pending waves", result.Item3);

            // Empty stale built folders are removes too, so they count as a modification
            File.WriteAllText(Path.Combine(folder, "waves", "BuiltWaves", "PACK.xml"), "<Pack name=\"PACK\"><Bank name=\"EMPTY\"/>"
                + "<Bank name=\"BANK1\"><WaveFolder name=\"GONE\"/><WaveFolder name=\"CONV1\"><WaveFolder name=\"ALICE\"/></WaveFolder></Bank></Pack>");
            // The pending list is reset to empty so the check passes and cleanup runs against the
            // rewritten built list.
            File.WriteAllText(Path.Combine(folder, "waves", "PendingWaves", "PACK.xml"), "<Pack name=\"PACK\"/>");
            // "not modified" contains "modified", so only the absence of the longer text shows
            // that a change was reported.
            Assert.DoesNotContain("not modified", Run.EntryPoint("SpeechGenLibExample", args).Item2);
            pending = XDocument.Load(Path.Combine(folder, "waves", "PendingWaves", "PACK.xml"));
            Assert.Equal("remove", (string)find("Bank", "EMPTY").Attribute("operation"));
            Assert.Equal("remove", (string)find("WaveFolder", "GONE").Attribute("operation"));
        }
    }
}
