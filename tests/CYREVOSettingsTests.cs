/*
 * Checks that a new CYREVOSettings starts with separate font, logo and swap-file defaults for the
 * VFD and OLED displays, plus idle-tick, auto-enlarge and auto-run defaults, and that changing VFD
 * values leaves the OLED ones untouched.
 */
using VeldeRix;
using Xunit;

namespace Tests
{
    public class CYREVOSettingsTests
    {
        [Fact]
        public void EachDisplayHasItsOwnDefaults()
        {
            var settings = new CYREVOSettings();
            Assert.Equal(new object[] { "宋体", 12, "C:\\CYREVO\\vfd_logo.bin", "C:\\CYREVO\\vfd_swap.bmp", "C:\\CYREVO\\vfd_swap.txt" },
                new object[] { settings.vfd_ft_name, settings.vfd_ft_size, settings.vfd_logo_file, settings.vfd_swap_bmp, settings.vfd_swap_txt });
            Assert.Equal(new object[] { "宋体", 12, "C:\\CYREVO\\oled_logo.bin", "C:\\CYREVO\\oled_swap.bmp", "C:\\CYREVO\\oled_swap.txt" },
                new object[] { settings.oled_ft_name, settings.oled_ft_size, settings.oled_logo_file, settings.oled_swap_bmp, settings.oled_swap_txt });
            Assert.Equal(2000, settings.max_idle_ticks);
            Assert.False(settings.vfd_auto_enlarge);
            Assert.True(settings.auto_run);

            // Only VFD fields are written and then OLED fields are read back. This shows the two
            // displays keep their own values and do not share storage.
            settings.vfd_ft_name = "黑体";
            settings.vfd_ft_size = 16;
            settings.vfd_swap_txt = "vfd.txt";
            Assert.Equal("宋体", settings.oled_ft_name);
            Assert.Equal(12, settings.oled_ft_size);
            Assert.Equal("C:\\CYREVO\\oled_swap.txt", settings.oled_swap_txt);
        }
    }
}
