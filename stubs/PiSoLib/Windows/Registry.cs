// Stands in for the maker's PiSoLib library: a registry key that hands on to Microsoft.Win32.
using Microsoft.Win32;

namespace PiSoLib.Windows {

    /// <summary>
    /// One open registry key. LocalMachine.Default is HKLM, LocalMachine.Wow64 the 32-bit view,
    /// rooted at HKLM\SOFTWARE\WOW6432Node.
    /// </summary>
    public sealed class Registry {
        private RegistryKey key;

        public static readonly View LocalMachine = new View(Microsoft.Win32.Registry.LocalMachine);

        private Registry(RegistryKey key) {
            this.key = key;
        }

        public Registry CreateSubKey(string name) {
            return new Registry(key.CreateSubKey(name));
        }

        /// <summary>
        /// Returns null when the key does not exist.
        /// </summary>
        public Registry OpenSubKey(string name) {
            RegistryKey sub = key.OpenSubKey(name);
            return sub == null ? null : new Registry(sub);
        }

        public object GetValue(string name) {
            return key.GetValue(name);
        }

        public object GetValue(string name, object defaultValue) {
            return key.GetValue(name, defaultValue);
        }

        public void SetValue(string name, object value, DataType type) {
            key.SetValue(name, value, (RegistryValueKind)type);
        }

        public void Close() {
            key.Close();
        }

        /// <summary>
        /// The views of one hive.
        /// </summary>
        public sealed class View {
            private RegistryKey hive;

            internal View(RegistryKey hive) {
                this.hive = hive;
            }

            public Registry Default {
                get { return new Registry(hive); }
            }

            public Registry Wow64 {
                get { return new Registry(hive.CreateSubKey(@"SOFTWARE\WOW6432Node")); }
            }
        }
    }
}
