// Stands in for the maker's PiSoLib library: version text of an assembly.
using System;

namespace PiSoLib.Windows {
    public static class Utilities {
        /// <summary>
        /// The version of the assembly that holds type: all four parts when full, else major.minor.
        /// </summary>
        public static string GetVersion(Type type, bool full) {
            Version version = type.Assembly.GetName().Version;
            return full ? version.ToString() : version.ToString(2);
        }
    }
}
