using System;
using System.Threading;

namespace Example
{
    /// <summary>
    /// Prints the display settings, then speaks each command-line argument as a voice message.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var settings = new VeldeRix.CYREVOSettings();
            Console.WriteLine("VFD:  {0} {1}, logo {2}, swap {3} {4}, auto enlarge {5}", settings.vfd_ft_name,
                settings.vfd_ft_size, settings.vfd_logo_file, settings.vfd_swap_bmp, settings.vfd_swap_txt, settings.vfd_auto_enlarge);
            Console.WriteLine("OLED: {0} {1}, logo {2}, swap {3} {4}", settings.oled_ft_name,
                settings.oled_ft_size, settings.oled_logo_file, settings.oled_swap_bmp, settings.oled_swap_txt);
            Console.WriteLine("max idle ticks {0}, auto run {1}", settings.max_idle_ticks, settings.auto_run);

            var voices = new VoiceUtils.VoiceHelper();
            foreach (string message in args)
                voices.AddVoice(message);
            // The worker takes one message per 100 ms.
            Thread.Sleep(100 * (args.Length + 5));
            voices.StopPolling();
        }
    }
}
