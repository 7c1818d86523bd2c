/*
 * Holds shared constants: date-time format strings and their zero value, the default user agent,
 * and registry paths built from the product name resource.
 */
using PiSoLib.Windows;
using DynDNSService.Library.Properties;
using System;
using System.Globalization;

namespace DynDNSService.Library.Helpers {

    /// <summary>
    /// Constants in Library
    /// </summary>
    public static class Constants {

        public const string DATETIME_FORMAT = "yyyyMMddHHmmss";

        public const string DATETIME_INIT = "19700101000000";

        /// <summary>
        /// The escaped slash is written as a literal slash rather than the culture's date
        /// separator.
        /// </summary>
        public const string DATETIME_STATISTICS = @"MM\/dd HH:mm:ss";

        public const string BLOG_LINK = @"https://www.syvetec.example";

        public const string REGISTRATION_LINK = @"https://www.syvetec.example/ProductRegistration?product=DynDNS+Service5&token={0}";

        public const string LOGSOURCE_SERVICE = @"DynDNS Service 2";

        public const string LOGSOURCE_CLIENT = @"DynDNS Client 2";

        /// <summary>
        /// Parsing with the invariant culture makes the value independent of the machine's locale;
        /// if DATETIME_INIT stops matching DATETIME_FORMAT, ParseExact throws and the class fails
        /// to initialize.
        /// </summary>
        public static readonly DateTime DATETIME_NULL =
             DateTime.ParseExact(DATETIME_INIT, DATETIME_FORMAT, CultureInfo.InvariantCulture);

        public static readonly string DEFAULT_USERAGENT =
            Strings.ProductName + @"/" + Utilities.GetVersion(typeof(Constants), true);


        public static string RegAppHome = @"SOFTWARE\" + Strings.ProductName + @"\";

        /// <summary>
        /// Static initializers run in declaration order, so RegAppHome must stay above this line;
        /// its trailing backslash lets subkey names be appended directly.
        /// </summary>
        public static string RegProvHome = RegAppHome + @"Providers\";

        public static string RegSrcHome = RegAppHome + @"Sources\";
    }
}
