/*
 * Sets the browser emulation level that embedded WebBrowser controls use for two program
 * executables. SetEmulation first asks GetIEVersion for the installed Internet Explorer major
 * version, already mapped to an emulation number. It then writes that number through
 * SetEmulationValues into the FEATURE_BROWSER_EMULATION key of the default registry view and, on
 * 64-bit Windows, of the Wow64 view too. Registry failures are swallowed, so without write rights
 * nothing is set and no error surfaces.
 */
using System;
using System.Security;
using PiSoLib.Windows;

namespace DynDNSService.Library.Helpers {

    /// <summary>
    /// Does Browser Emulation for WebBrowser control (off-focus IE)
    /// </summary>
    public sealed class BrowserEmulation {
        private const string IE_HOME = @"SOFTWARE\Microsoft\Internet Explorer";
        private const string IE_HOME_X64 = @"Microsoft\Internet Explorer";
        private const string IE_EMULATION_HOME = @"\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";

        // BrowserEmulationVersions
        private enum BrowserEmulationVersion {
            /// <summary>
            /// Each member's number is the DWORD data that SetEmulationValues writes for each
            /// executable.
            /// </summary>
            Default = 0,
            Version7 = 7000,
            Version8 = 8000,
            Version8Standards = 8888,
            Version9 = 9000,
            Version9Standards = 9999,
            Version10 = 10000,
            Version10Standards = 10001,
            Version11 = 11000,
            Version11Edge = 11001
        }

        public static void SetEmulation() {
            BrowserEmulationVersion version = GetIEVersion();

            // Both blocks reuse key, and each finally nulls it after Close: if the second
            // CreateSubKey throws, the second finally then finds null and does not close the first
            // key again.
            Registry key = null;
            try {
                key = Registry.LocalMachine.Default.CreateSubKey(IE_HOME + IE_EMULATION_HOME);
                if (key != null) {
                    SetEmulationValues(key, (int)version);
                }
            } catch (Exception) {
                // Skip - not permitted
            } finally {
                if (key != null) {
                    key.Close();
                    key = null;
                }
            }
            // The 64-bit branch writes the same number under the Wow64 view, using a path without
            // the SOFTWARE prefix, relative to whatever root that view opens.
            if (WinOS.Is64Bit) {
                try {
                    key = Registry.LocalMachine.Wow64.CreateSubKey(IE_HOME_X64 + IE_EMULATION_HOME);
                    if (key != null) {
                        SetEmulationValues(key, (int)version);
                    }
                } catch (Exception) {
                    // Skip - not permitted
                } finally {
                    if (key != null) {
                        key.Close();
                        key = null;
                    }
                }
            }
        }

        private static BrowserEmulationVersion GetIEVersion() {
            int majorversion = 0;
            BrowserEmulationVersion emulationversion = BrowserEmulationVersion.Default;

            Registry key = null;
            try {
                key = Registry.LocalMachine.Default.OpenSubKey(IE_HOME);
                if (key != null) {
                    // svcVersion is used when it exists, otherwise Version; the value is turned
                    // into text and only the part before its first dot is parsed.
                    object vers = key.GetValue("svcVersion") ?? key.GetValue("Version");
                    if (vers != null) {
                        string currentIeVersion = vers.ToString();
                        int firstDot = currentIeVersion.IndexOf('.');
                        if (firstDot != -1) {
                            // Example: "11.0.9600" gives 11. A value with no dot, or with a
                            // non-numeric leading part, leaves majorversion at 0.
                            int.TryParse(currentIeVersion.Substring(0, firstDot), out majorversion);
                        }
                    }
                }
            } catch (SecurityException) {
                // The user does not have the permissions required to read from the registry key.
            } catch (UnauthorizedAccessException) {
                // The user does not have the necessary registry rights.
            } finally {
                if (key != null) {
                    key.Close();
                }
            }

            // A major version of 11 or higher maps to Version11 (11000). 10, 9 and 8 map to their
            // own numbers, and anything else, including 0 from a failed read, maps to Version7.
            if (majorversion >= 11) {
                emulationversion = BrowserEmulationVersion.Version11;
            } else {
                switch (majorversion) {
                    case 10:
                        emulationversion = BrowserEmulationVersion.Version10;
                        break;

                    case 9:
                        emulationversion = BrowserEmulationVersion.Version9;
                        break;

                    case 8:
                        emulationversion = BrowserEmulationVersion.Version8;
                        break;

                    default:
                        emulationversion = BrowserEmulationVersion.Version7;
                        break;
                }
            }
            return emulationversion;
        }

        private static void SetEmulationValues(Registry key, int version) {
            // The value names are executable file names built from resource strings, and both get
            // the same DWORD, e.g. 11000 for version 11.
            string exename = Properties.Strings.ServiceName + ".exe";
            key.SetValue(exename, version, DataType.DWord);

            exename = Properties.Strings.ClientName + ".exe";
            key.SetValue(exename, version, DataType.DWord);
        }
    }
}
