namespace DynDNSService.Library.Properties {
    using System.ComponentModel;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder",
        "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
                        "DynDNSService.Library.Properties.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNS Service.
        /// </summary>
        internal static string ClientName {
            get {
                return ResourceManager.GetString("ClientName", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to .dsbin.
        /// </summary>
        internal static string ConfigBinExtension {
            get {
                return ResourceManager.GetString("ConfigBinExtension", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNSService5Config.dsbin.
        /// </summary>
        internal static string ConfigBinFile {
            get {
                return ResourceManager.GetString("ConfigBinFile", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Successfully saved configuration in {0}..
        /// </summary>
        internal static string ConfigSaved {
            get {
                return ResourceManager.GetString("ConfigSaved", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to .xml.
        /// </summary>
        internal static string ConfigXmlExtension {
            get {
                return ResourceManager.GetString("ConfigXmlExtension", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNSService5Config.xml.
        /// </summary>
        internal static string ConfigXmlFile {
            get {
                return ResourceManager.GetString("ConfigXmlFile", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Error occured while .
        /// </summary>
        internal static string ErrorOccured {
            get {
                return ResourceManager.GetString("ErrorOccured", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Eventlog failed, will continue without.
        /// </summary>
        internal static string EventLogFailed {
            get {
                return ResourceManager.GetString("EventLogFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Export Configuration.
        /// </summary>
        internal static string ExportConfiguration {
            get {
                return ResourceManager.GetString("ExportConfiguration", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Configuration file {0} successfully saved..
        /// </summary>
        internal static string ExportSuccessful {
            get {
                return ResourceManager.GetString("ExportSuccessful", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Images/.
        /// </summary>
        internal static string ImagesDir {
            get {
                return ResourceManager.GetString("ImagesDir", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Unable to import file {0}..
        /// </summary>
        internal static string ImportBinFailed {
            get {
                return ResourceManager.GetString("ImportBinFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Import Configuration.
        /// </summary>
        internal static string ImportConfiguration {
            get {
                return ResourceManager.GetString("ImportConfiguration", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Configuration file {0} successfully imported..
        /// </summary>
        internal static string ImportSuccessful {
            get {
                return ResourceManager.GetString("ImportSuccessful", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Invalid installation, please reinstall {0}..
        /// </summary>
        internal static string InvalidInstallation {
            get {
                return ResourceManager.GetString("InvalidInstallation", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Invalid serial key..
        /// </summary>
        internal static string InvalidSerialKey {
            get {
                return ResourceManager.GetString("InvalidSerialKey", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Invalid setup, please restart the service..
        /// </summary>
        internal static string InvalidSetup {
            get {
                return ResourceManager.GetString("InvalidSetup", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Error occured in submission of mail; execute command to finish submission..
        /// </summary>
        internal static string MailErrorOccured {
            get {
                return ResourceManager.GetString("MailErrorOccured", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Installation information of {0}.
        /// </summary>
        internal static string MailSubject {
            get {
                return ResourceManager.GetString("MailSubject", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Invalid sender, recipient or subject; mail submission failed.
        /// </summary>
        internal static string MessageLenMin {
            get {
                return ResourceManager.GetString("MessageLenMin", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNSService.
        /// </summary>
        internal static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNS Service 2.
        /// </summary>
        internal static string ProtocolName {
            get {
                return ResourceManager.GetString("ProtocolName", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} error code &apos;{1}&apos;.
        /// </summary>
        internal static string RegExceptionErrorCode {
            get {
                return ResourceManager.GetString("RegExceptionErrorCode", resourceCulture);
            }
        }

        internal static string RegistrationLink {
            get {
                return ResourceManager.GetString("RegistrationLink", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to configuration file &apos;{0}&apos; read.
        /// </summary>
        internal static string ScriptConfiguration {
            get {
                return ResourceManager.GetString("ScriptConfiguration", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Error code &apos;{0}&apos; executing script code..
        /// </summary>
        internal static string ScriptExecutionFailed {
            get {
                return ResourceManager.GetString("ScriptExecutionFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Executed script with success..
        /// </summary>
        internal static string ScriptExecutionSuccess {
            get {
                return ResourceManager.GetString("ScriptExecutionSuccess", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to dssc.
        /// </summary>
        internal static string ScriptExtensions {
            get {
                return ResourceManager.GetString("ScriptExtensions", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to scriptfile &apos;{0}&apos; not found..
        /// </summary>
        internal static string ScriptfileNotFound {
            get {
                return ResourceManager.GetString("ScriptfileNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNS Service.
        /// </summary>
        internal static string ServiceName {
            get {
                return ResourceManager.GetString("ServiceName", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Error reading setup..
        /// </summary>
        internal static string SetupReadError {
            get {
                return ResourceManager.GetString("SetupReadError", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to DynDNS.
        /// </summary>
        internal static string ShortProductName {
            get {
                return ResourceManager.GetString("ShortProductName", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Unregistered copy.
        /// </summary>
        internal static string Unlicensed {
            get {
                return ResourceManager.GetString("Unlicensed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to The program is not properly digital signed.
        /// </summary>
        internal static string WinTrustFailed {
            get {
                return ResourceManager.GetString("WinTrustFailed", resourceCulture);
            }
        }
    }
}
