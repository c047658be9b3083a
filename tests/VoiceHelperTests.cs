using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using VoiceUtils;
using Xunit;

namespace Tests
{
    public class VoiceHelperTests
    {
        /// <summary>
        /// Adds the messages to a new VoiceHelper and returns the lines the speech stand-in writes,
        /// once the last one is the expected line (or after ten seconds).
        /// </summary>
        static string[] Speak(string lastLine, params string[] messages)
        {
            var spoken = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(spoken);
            var helper = new VoiceHelper();
            try
            {
                foreach (string message in messages)
                    helper.AddVoice(message);
                var clock = Stopwatch.StartNew();
                while (!Lines(spoken).Contains(lastLine) && clock.Elapsed < TimeSpan.FromSeconds(10))
                    Thread.Sleep(20);
                return Lines(spoken);
            }
            finally
            {
                helper.StopPolling();
                Console.SetOut(console);
            }
        }

        static string[] Lines(StringWriter spoken)
        {
            lock (Console.Out)
                return spoken.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void SpeaksACashierPhrase()
        {
            Assert.Equal(new[] { "预收12元五角" }, Speak("预收12元五角", "$12.5xK"));
        }
    }
}
