using System;
using PiSoLib.Windows;
using System.IO;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Security.Permissions;
#if DEBUG
#endif
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PiSoLib.Security;

#pragma warning disable

namespace DynDNSService.Library.Registration
{
    public sealed class RegManager : IDisposable
    {
        private static RegManager instance = null;
        private static Thread tm = null;
        private AESGenerator AESLicGen;
        private bool disposed = false;
        [NonSerialized]
        private BinaryFormatter formatter = new BinaryFormatter();
        private const Int32 trialdays = 30;
        private const Int32 warndays = 5;
        [NonSerialized]
        private readonly byte[] appid = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        [NonSerialized]
        private static byte[] sskey = new byte[]
            {
0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
};
        [NonSerialized]
        private static byte[] ssiv = new byte[]
            {
0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
};

        [NonSerialized]
        private DateTime installdate = DateTime.MinValue;

        #region Register

        // Static constructor is called at most one time, before any
        // instance constructor is invoked or member is accessed.
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static RegManager()
        {
            instance = new RegManager();
            tm = null;
            
            SecureString.SetKey(sskey, ssiv);

            tm = new Thread(new ThreadStart(delegate()
            {
                WinTrust.CheckTrust();
            }));
            tm.SetApartmentState(ApartmentState.STA);
            tm.IsBackground = true;
            tm.Start();
        }

        public static RegManager Instance
        {
            get { return instance; }
        }

        private RegManager()
        {
            try
            {
                AESLicGen = new AESGenerator(appid);

                formatter.Binder = new LicenseBinder();

                Thread tm = new Thread(new ThreadStart(delegate()
                {
                    WinTrust.CheckTrust();
                }));
                tm.SetApartmentState(ApartmentState.STA);
                tm.IsBackground = true;
                tm.Start();
            }
            catch { }
        }

        ~RegManager()
        {
            Dispose(false);
        }

        // Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    if (tm != null) { tm.Abort(); tm = null; }
                    if (AESLicGen != null)
                    {
                        this.AESLicGen.Dispose();
                    }
                }
                this.disposed = true;
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "decryptedKey")]
        public void SaveSingleKey
        (
            SecureString encryptedkey
        )
        {
            if (encryptedkey == (SecureString)null)
                return;

            try
            {
                encryptedkey = AESLicGen.Trim(encryptedkey);
                this.AESLicGen.Resolve(encryptedkey);

                if (!WinTrust.IsTrusted)
                    throw new RegException(1030);

                License licensee = new License(encryptedkey);
                SaveLicense(licensee);
            }
            catch (RegException)
            {
                throw;
            }
            catch (Exception ex)
            {
                try { Log.AuditError(ex); } catch { }
                throw new RegException(1040);
            }
        }
        #endregion

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "installdate")]
        public Int32 Days
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {

                Int32 days = -1010;
                SecureString value = SecureString.Empty;
                DateTime dt = new DateTime();

                try
                {
                    if (!WinTrust.IsTrusted)
                        return -1020;

                    dt = InstallDate.AddDays(RegManager.TrialDays);
                    License license = LoadLicense();
                    if (license != null)
                    {
                        value = AESLicGen.Resolve(license.Key);
                        if (String.IsNullOrEmpty((string)value))
                            return -1040;
                        else
                            dt = DateTime.ParseExact("20" + value.String.Substring(0, RegManager.TIMESTAMP_LENGTH), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                    }
                    TimeSpan span = new TimeSpan();
                    span = dt.Date - DateTime.Now.Date;
                    days = (Int32)Math.Round(span.TotalDays);
                    if (days > 9999)
                        days = -1060;
                }
                catch (Exception ex)
                {
                    try { Log.AuditError(ex); } catch { }
                    days = -50;
                }
                return days;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "installdate")]
        public String Username
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                SecureString value = SecureString.Empty;
                String unlicensed = Properties.Strings.Unlicensed;

                try
                {
                    if (!WinTrust.IsTrusted)
                        return unlicensed;

                    License license = LoadLicense();
                    if (license != null)
                    {
                        value = AESLicGen.Resolve(license.Key);
                        if (value.Length <= RegManager.TIMESTAMP_LENGTH)
                            return unlicensed;
                        else
                            unlicensed = value.String.Substring(RegManager.TIMESTAMP_LENGTH, value.Length - RegManager.TIMESTAMP_LENGTH); ;
                    }
                }
                catch (Exception ex)
                {
                    try { Log.AuditError(ex); } catch { }
                }
                return unlicensed;
            }
        }

        public static bool IsTrusted
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return WinTrust.IsTrusted; }
        }

        private const Int32 TIMESTAMP_LENGTH = 12;
        private const String LICENSE_KEY = "LicenseKey3";

        public static Int32 TrialDays
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return trialdays; }
        }

        public static Int32 WarnDays
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get { return warndays; }
        }

        public DateTime InstallDate
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                if (this.installdate == DateTime.MinValue)
                {
                    try
                    {
                        string windir = Environment.GetEnvironmentVariable("windir");
                        string add = @"\sysnative";
                        string addit = Environment.OSVersion.Version.Major == 5 ? @"\config\" : @"\winevt\Logs\";
                        string eventlog = Library.Properties.Strings.ProtocolName;
                        string ext = Environment.OSVersion.Version.Major == 5 ? ".evt" : ".evtx";
                        installdate = File.GetCreationTime(windir + add + addit + eventlog + ext);
                        if (installdate < (new DateTime(2013, 1, 1)))
                        {
                            add = @"\system32";
                            installdate = File.GetCreationTime(windir + add + addit + eventlog + ext);
                        }
                        if (installdate < (new DateTime(2013, 1, 1)))
                            throw new RegException(1090);
                    }
                    catch (Exception ex)
                    {
                        try { Log.AuditError(ex); } catch { }
                    }
                }
                return installdate;
            }
        }

        public static bool IsTrialExpired
        {
            get
            {
                int days = Instance.Days;
                return days <= 0 || days > 9999;
            }
        }

        public static bool IsTrialWarned
        {
            get
            {
                int days = Instance.Days;
                return days > 0 && days < RegManager.WarnDays;
            }
        }

        [Serializable]
        class License
        {
            internal SecureString Key = SecureString.Empty;
            internal String MACAddress = String.Empty;

            internal License(SecureString key)
            {
                Key = key;
                MACAddress = GetMACAddressOfGateway();
            }

            internal static Boolean IsMACAddressValid(String macaddress)
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        if ((nic.NetworkInterfaceType != NetworkInterfaceType.Loopback) &&
                        (nic.NetworkInterfaceType != NetworkInterfaceType.Unknown))
                        {
                            IPInterfaceProperties properties = nic.GetIPProperties();
                            if (properties != null)
                            {
                                GatewayIPAddressInformationCollection gateways = properties.GatewayAddresses;
                                if (gateways.Count >= 1)
                                {
                                    GatewayIPAddressInformation gateway = gateways[0];
                                    if (gateway != null && gateway.Address != null)
                                    {
                                        String inMAC = nic.GetPhysicalAddress().ToString();
                                        if (!String.IsNullOrEmpty(inMAC) && macaddress == inMAC)
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }

            private static String GetMACAddressOfGateway()
            {
                String outMAC = String.Empty;

                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        if ((nic.NetworkInterfaceType != NetworkInterfaceType.Loopback) &&
                        (nic.NetworkInterfaceType != NetworkInterfaceType.Unknown))
                        {
                            IPInterfaceProperties properties = nic.GetIPProperties();
                            if (properties != null)
                            {
                                GatewayIPAddressInformationCollection gateways = properties.GatewayAddresses;
                                if (gateways.Count >= 1)
                                {
                                    GatewayIPAddressInformation gateway = gateways[0];
                                    if (gateway != null && gateway.Address != null)
                                    {
                                        outMAC = nic.GetPhysicalAddress().ToString();
                                        if (!String.IsNullOrEmpty(outMAC))
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                return outMAC;
            }
        }

        sealed class LicenseBinder : SerializationBinder
        {
            const String REGCLIENT_BASE64 = "QWZ0ZXJSYWluLkRldmljZU1vbml0b3JpbmcuTGlicmFyeS5SZXNvbHZlci5SZWdDbGllbnQ=";

            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == Encoding.UTF8.GetString(Convert.FromBase64String(REGCLIENT_BASE64)))
                    return typeof(RegManager.License);
                else if (typeName == typeof(SecureString).ToString())
                    return typeof(SecureString);
                return null;
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        void SaveLicense(License license)
        {
            PiSoLib.Windows.Registry APP = null;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, license);

                    byte[] eLicense = this.AESLicGen.Encrypt(stream.ToArray());

                    APP = PiSoLib.Windows.Registry.LocalMachine.Default.CreateSubKey(DynDNSService.Library.Helpers.Constants.RegAppHome);
                    APP.SetValue(LICENSE_KEY, eLicense, DataType.REG_BINARY);
                }
            }
            finally
            {
                if (APP != null)
                    APP.Close();
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        License LoadLicense()
        {
            License license = null;
            PiSoLib.Windows.Registry APP = null;

            try
            {
                APP = PiSoLib.Windows.Registry.LocalMachine.Default.OpenSubKey(DynDNSService.Library.Helpers.Constants.RegAppHome);
                byte[] eLicense = (byte[])APP.GetValue(LICENSE_KEY, new byte[0]);
                if (eLicense.Length != 0)
                {
                    eLicense = this.AESLicGen.Decrypt(eLicense);

                    using (MemoryStream stream = new MemoryStream(eLicense))
                    {
                        license = (License)this.formatter.Deserialize(stream);
                    }
                    if (!(License.IsMACAddressValid(license.MACAddress)))
                        throw new RegException(1100);
                }
            }
            finally
            {
                if (APP != null)
                    APP.Close();
            }
            return license;
        }
    }
}
