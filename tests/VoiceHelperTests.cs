/*
 * Checks how VoiceHelper turns queued messages into spoken Chinese phrases, which it writes as
 * lines to Console.Out: URL-encoded text, dates, departments, table and cashier phrases, and money
 * amounts. Spoken redirects the console, builds the helper outside xunit's synchronization context
 * and runs the test action. It then polls the captured lines until a marker appears or the timeout
 * passes, and always stops polling and restores the console. Speak adds a Tend message last, so
 * its spoken end line marks that the earlier messages have been handled.
 */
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
        /// Hands a new VoiceHelper to use and returns the lines the speech stand-in writes, once one
        /// of them is until or after timeoutMs.
        /// </summary>
        static string[] Spoken(Action<VoiceHelper> use, string until, int timeoutMs)
        {
            var spoken = new StringWriter();
            // Saved so the finally block can put the real console back even if the action or the
            // wait throws.
            TextWriter console = Console.Out;
            Console.SetOut(spoken);
            // Without xunit's context the test does not wait for the worker to end, so a worker
            // that never stops fails a test instead of hanging the run.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            var helper = new VoiceHelper();
            // Put back right after construction, so only the helper's creation runs without
            // xunit's context.
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                use(helper);
                var clock = Stopwatch.StartNew();
                // Each pass rereads all captured text and sleeps 20 ms. If the marker never comes,
                // a 10000 ms timeout costs about ten seconds before the lines go to the asserts.
                while (!Lines(spoken).Contains(until) && clock.ElapsedMilliseconds < timeoutMs)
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
            // Locking the current Console.Out, which is the synchronized wrapper around the
            // writer, keeps this read from overlapping a write from the worker. RemoveEmptyEntries
            // drops the empty piece after the last newline.
            lock (Console.Out)
                return spoken.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Adds the messages and an end mark, and returns what was spoken before the mark.
        /// </summary>
        static string[] Speak(params string[] messages)
        {
            string[] lines = Spoken(helper =>
            {
                foreach (string message in messages)
                    helper.AddVoice(message);
                helper.AddVoice("Tend");
            }, "end", 10000);
            // If the marker came too late, this fails here instead of a real spoken line being cut
            // off as the supposed marker.
            Assert.Equal("end", lines.LastOrDefault());
            return lines.Take(lines.Length - 1).ToArray();
        }

        [Fact]
        public void NewHelperSpeaksUrlEncodedText()
        {
            Assert.Equal(new[] { "你好 world" }, Speak("T%e4%bd%a0%e5%a5%bd+world"));
        }

        [Fact]
        public void SpeaksDatesAndDropsMisfits()
        {
            // The one-digit month in $3/15xD and in $2026/1/15xM does not fit the format, so only
            // the first and third messages are spoken.
            Assert.Equal(new[] { "03月15日", "2026年12月15日" },
                Speak("$03/15xD", "$3/15xD", "$2026/12/15xM", "$2026/1/15xM"));
        }

        [Fact]
        public void AnnouncesDepartments()
        {
            // Only code 12 yields a department name. Of the other four messages, two speak just
            // the prefix and two speak nothing.
            Assert.Equal(new[] { "您的挂号科室:专家门诊肿瘤", "您的挂号科室:", "您的挂号科室:" },
                Speak("$12_W", "$99_W", "$ab_W", "$_W", "$12xW"));
        }

        [Fact]
        public void SpeaksTablePhrases()
        {
            // The first five messages map in order to the five phrases. $3qZ, with letter q, and
            // $1x2bX, with a letter inside the number, speak nothing.
            Assert.Equal(new[] { "退您120元五角", "请您到3.5号窗口取药", "请问您是住院还是出院", "对不起1234次车座位票已售完", "请问您去哪里12元" },
                Speak("$120.5bX", "$3.5aZ", "$aY", "$1234dR", "$12aR", "$3qZ", "$1x2bX"));
        }

        [Fact]
        public void SpeaksCashierPhrases()
        {
            // $5ar gives 次, unlike the uppercase R of $1234dR above, so the case of the last
            // letter picks the phrase.
            Assert.Equal(new[] { "预收12元五角", "找零205元零一分", "2张", "谢谢", "5次" },
                Speak("$12.5xK", "$205.01xB", "$2xN", "$xT", "$5ar"));
        }

        [Fact]
        public void GoesOnPastMessagesItCannotSpeak()
        {
            // An empty message, an overlong department code, a message without letters and the
            // unknown letter Q each give no line, and the worker still goes on to speak $xT.
            Assert.Equal(new[] { "谢谢" }, Speak("", "$99999999999_W", "$5", "$5xQ", "$xT"));
        }

        [Fact]
        public void ClearVoiceDropsPendingMessages()
        {
            string[] lines = Spoken(helper =>
            {
                // Holding the helper's lock keeps the worker from taking $xT before ClearVoice
                // removes it, so the result does not depend on timing.
                lock (VoiceHelper._voiceLock)
                {
                    helper.AddVoice("$xT");
                    helper.ClearVoice();
                }
                helper.AddVoice("Tend");
            }, "end", 10000);
            Assert.Equal(new[] { "end" }, lines);
        }

        [Fact]
        public void NothingIsSpokenAfterStopPolling()
        {
            string[] lines = Spoken(helper =>
            {
                // Stopping twice checks that a second call is harmless. Tend must then stay
                // unspoken, so the wait uses its full 1000 ms and returns no lines.
                helper.StopPolling();
                helper.StopPolling();
                Thread.Sleep(300);
                helper.AddVoice("Tend");
            }, "end", 1000);
            Assert.Empty(lines);
        }

        [Theory]
        [InlineData("12", "12元")]
        [InlineData("3.", "3元")]
        [InlineData("1.10", "1元一角")]
        [InlineData("0.09", "九分")]
        [InlineData("205.01", "205元零一分")]
        [InlineData("1.25", "1元二角五分")]
        [InlineData("", "")]
        public void EncodesMoneyAsSpoken(string money, string spoken)
        {
            // Example: 205.01 becomes 205元零一分, with the zero jiao spoken as 零. 0.09 drops the zero
            // yuan, and 3. gives just 3元.
            VoiceHelper.encode_monystr(ref money);
            Assert.Equal(spoken, money);
        }

        [Fact]
        public void ChecksFormatsAndNumbers()
        {
            // '-' is accepted where the pattern has '/'. A one-digit month checked over 4
            // characters and a letter in a digit place both fail.
            Assert.True(VoiceHelper.checkformat("03/15xD", 5, "mm/dd"));
            Assert.True(VoiceHelper.checkformat("03-15xD", 5, "mm/dd"));
            Assert.False(VoiceHelper.checkformat("3/15xD", 4, "mm/dd"));
            Assert.False(VoiceHelper.checkformat("0a/15xD", 5, "mm/dd"));

            // 12a passes for 2 leading characters but not for 3. An empty string with length 0
            // counts as false.
            Assert.True(VoiceHelper.check_number("12a", 2));
            Assert.False(VoiceHelper.check_number("12a", 3));
            Assert.False(VoiceHelper.check_number("", 0));
        }
    }
}
