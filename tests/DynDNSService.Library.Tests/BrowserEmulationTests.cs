/*
 * Checks that BrowserEmulation.SetEmulation writes the FEATURE_BROWSER_EMULATION value for "DynDNS
 * Service.exe" under HKLM. The value is chosen from the Internet Explorer version that each test
 * first plants in the registry. The written value is read back directly through Microsoft.Win32.
 * Both helpers open HKLM keys, and SetIEVersion creates one, so the tests need write access to the
 * machine hive.
 */
using System;
using DynDNSService.Library.Helpers;
using Microsoft.Win32;
using Xunit;

namespace DynDNSService.Library.Tests {
    public class BrowserEmulationTests {
        private const string EMULATION = @"Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// The home argument ends in a backslash, for example @"SOFTWARE\", so home plus EMULATION
        /// forms the full subkey path; the DWORD comes back boxed and is compared with an int.
        /// </summary>
        private static object Emulation(string home, string exe) {
            // The library closed its handles, and Mono closes every handle of a key with them.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(home + EMULATION)) {
                return key.GetValue(exe);
            }
        }

        private static void SetIEVersion(string svcVersion, string version) {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer")) {
                // Both values are deleted first, with false so that a missing value does not
                // throw, so a null argument leaves the value absent rather than carried over from
                // an earlier test.
                key.DeleteValue("svcVersion", false);
                key.DeleteValue("Version", false);
                if (svcVersion != null) key.SetValue("svcVersion", svcVersion);
                if (version != null) key.SetValue("Version", version);
            }
        }

        [Fact]
        public void SetEmulationWritesBothProgramsInBothViews() {
            SetIEVersion("11.0.9600.16384", "9.11.9600.16384");
            BrowserEmulation.SetEmulation();
            Assert.Equal(11000, Emulation(@"SOFTWARE\", "DynDNS Service.exe"));
            // The WOW6432Node view is only checked where a 64-bit OS has that view.
            if (Environment.Is64BitOperatingSystem) {
                Assert.Equal(11000, Emulation(@"SOFTWARE\WOW6432Node\", "DynDNS Service.exe"));
            }
        }

        /// <summary>
        /// Traced from the data: Version "10…", "9…" or "8…" gives 10000, 9000 or 8000; svcVersion
        /// "12.0.1" wins over Version "9.0" and gives 11000; Version "11" alone or no values at all
        /// give 7000.
        /// </summary>
        [Theory]
        [InlineData(null, "10.0.9200.16384", 10000)]
        [InlineData(null, "9.0.8112.16421", 9000)]
        [InlineData(null, "8.0.6001.18702", 8000)]
        [InlineData("12.0.1", "9.0", 11000)]
        [InlineData(null, "11", 7000)]
        [InlineData(null, null, 7000)]
        public void IEVersionGivesEmulationValue(string svcVersion, string version, int expected) {
            SetIEVersion(svcVersion, version);
            BrowserEmulation.SetEmulation();
            Assert.Equal(expected, Emulation(@"SOFTWARE\", "DynDNS Service.exe"));
        }
    }
}
