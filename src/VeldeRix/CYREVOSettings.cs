/*
 * Holds settings for two displays, one group prefixed vfd and one oled, each with a font name and
 * size, a logo file path and two swap file paths, plus three shared values. The constructor fills
 * every property with a default.
 */
namespace VeldeRix
{
    public class CYREVOSettings
    {
        public string vfd_ft_name { get; set; }
        public int vfd_ft_size { get; set; }
        public string vfd_logo_file { get; set; }
        public string vfd_swap_bmp { get; set; }
        public string vfd_swap_txt { get; set; }
        public string oled_ft_name { get; set; }
        public int oled_ft_size { get; set; }
        public string oled_logo_file { get; set; }
        public string oled_swap_bmp { get; set; }
        public string oled_swap_txt { get; set; }
        public int max_idle_ticks { get; set; }
        public bool vfd_auto_enlarge { get; set; }
        public bool auto_run { get; set; }
        /// <summary>
        /// Both groups get the same font string and size 12, and their paths differ only by prefix
        /// within one directory.
        /// </summary>
        public CYREVOSettings()
        {
            vfd_swap_bmp = "C:\\CYREVO\\vfd_swap.bmp";
            vfd_swap_txt = "C:\\CYREVO\\vfd_swap.txt";
            vfd_ft_name = "宋体";
            vfd_ft_size = 12;
            vfd_logo_file = "C:\\CYREVO\\vfd_logo.bin";

            oled_swap_bmp = "C:\\CYREVO\\oled_swap.bmp";
            oled_swap_txt = "C:\\CYREVO\\oled_swap.txt";
            oled_ft_name = "宋体";
            oled_ft_size = 12;
            oled_logo_file = "C:\\CYREVO\\oled_logo.bin";

            // No range is enforced here, so any int, including zero or negative, can replace this
            // default.
            max_idle_ticks = 2000;
            vfd_auto_enlarge = false;
            auto_run = true;
        }
    }
}
