/*
 * Checks text-to-speech WAV generation both through the command entry point and directly through
 * the size-limited processor. The processor test first measures the file produced with no
 * effective limit, then uses that length as a baseline for tighter limits, so its steps must run
 * in order.
 */
namespace Tests
{
    using System.IO;
    using SpeechGenLib.Processing;
    using Xunit;

    public class TextToSpeechTests
    {
        [Fact]
        public void CommandWritesWavWithinLimitAndRejectsMissingOption()
        {
            var file = Path.Combine(Run.TempFolder(), "hello.wav");

            var result = Run.EntryPoint("TextToSpeech", "-v", "en-us", "-f", file, "-s", "200000", "-t", "Hello there");

            Assert.Equal(0, result.Item1);
            Assert.Contains("Generated", result.Item2);
            Assert.InRange(new FileInfo(file).Length, 1000, 200000);

            // Omits the voice and text options, so the call must return a nonzero first item and
            // report "No text specified" in the third.
            result = Run.EntryPoint("TextToSpeech", "-f", file, "-s", "200000");

            Assert.NotEqual(0, result.Item1);
            Assert.Contains("No text specified", result.Item3);
        }

        [Fact]
        public void ProcessorSpeaksFasterUntilTheFileFitsElseFails()
        {
            const string TEXT = "Hello there, this is a test of the speech system";
            var file = Path.Combine(Run.TempFolder(), "speech.wav");
            string success;
            // A limit of uint.MaxValue never constrains output, so this file's length becomes the
            // baseline.
            Assert.True(new TextToSpeechFileSizeLimitedProcessor("", file, uint.MaxValue).Process(TEXT, out success));
            var normalSize = (uint)new FileInfo(file).Length;

            // One byte under the baseline forces a smaller file, and the success message must not
            // contain "rate 0".
            var processor = new TextToSpeechFileSizeLimitedProcessor("", file, normalSize - 1);
            Assert.True(processor.Process(TEXT, out success));
            Assert.DoesNotContain("rate 0", success);
            Assert.True(new FileInfo(file).Length < normalSize);

            // A 1000-byte limit is expected to be unreachable, so processing fails, sets Error,
            // and leaves no file behind.
            processor = new TextToSpeechFileSizeLimitedProcessor("", file, 1000);
            Assert.False(processor.Process(TEXT, out success));
            Assert.NotNull(processor.Error);
            Assert.False(File.Exists(file));
        }
    }
}
