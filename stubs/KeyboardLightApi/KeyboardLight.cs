// Stand-in for KeyboardLightApi.KeyboardLight, the driver interface of the keyboard light. The
// vendor's driver is not here; the light is looked for as a keyboard backlight LED that the system
// exposes as a file (/sys/class/leds/*kbd_backlight*/brightness). Both calls return 0 (failure)
// when there is no such light or it can't be read or written, nonzero on success.
using System;
using System.IO;
using System.Linq;

namespace KeyboardLightApi
{
    public static class KeyboardLight
    {
        private const string LedFolder = "/sys/class/leds";

        public static unsafe uint GetKeyboardLightState(bool* lightOn)
        {
            try
            {
                string led = FindLed();
                if (led == null)
                {
                    return 0;
                }
                *lightOn = int.Parse(File.ReadAllText(Path.Combine(led, "brightness")).Trim()) > 0;
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static uint SetKeyboardLightState(bool lightOn)
        {
            try
            {
                string led = FindLed();
                if (led == null)
                {
                    return 0;
                }
                string level = lightOn ? File.ReadAllText(Path.Combine(led, "max_brightness")).Trim() : "0";
                File.WriteAllText(Path.Combine(led, "brightness"), level);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static string FindLed()
        {
            if (!Directory.Exists(LedFolder))
            {
                return null;
            }
            return Directory.GetDirectories(LedFolder).FirstOrDefault(d => Path.GetFileName(d).Contains("kbd_backlight"));
        }
    }
}
