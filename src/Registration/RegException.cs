/*
 * Exception carrying a numeric registration error code. Its base message is a resource string, and
 * Message combines that text with the code through a resource format string.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace DynDNSService.Library.Registration
{
    [Serializable]
    public sealed class RegException : Exception
    {
        int errorcode;

        /// <summary>
        /// The code is stored as given, with no range check.
        /// </summary>
        public RegException(int errorcode)
            : base(Properties.Strings.InvalidSetup)
        {
            this.errorcode = errorcode;
        }

        public int ErrorCode
        {
            get { return this.errorcode; }
        }

        public override string Message
        {
            // Built on each read from base.Message and the stored code.
            get { return String.Format(Properties.Strings.RegExceptionErrorCode, base.Message, this.errorcode); }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RegException.ErrorCode", 0);
            info.AddValue("RegException.Message", String.Empty);
        }
    }
}
