// Stands in for the maker's PiSoLib library: facts about the operating system.
using System;

namespace PiSoLib.Windows {
    public static class WinOS {
        public static bool Is64Bit {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
