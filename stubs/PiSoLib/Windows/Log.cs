// Stands in for the maker's PiSoLib library: writes to the event log and the audit trail.
using System;
using System.Diagnostics;

namespace PiSoLib.Windows {

    /// <summary>
    /// Entries go to the event log named Protocol under Source; the audit trail is
    /// System.Diagnostics.Trace.
    /// </summary>
    public class Log {
        public static string Protocol;
        public static string Source;

        public static void Info(string message) {
            Write(message, EventLogEntryType.Information);
        }

        public static void Warn(string message) {
            Write(message, EventLogEntryType.Warning);
        }

        public static void Error(string message) {
            Write(message, EventLogEntryType.Error);
        }

        public static void AuditInfo(string message) {
            Trace.TraceInformation(message);
        }

        public static void AuditWarn(string message) {
            Trace.TraceWarning(message);
        }

        public static void AuditError(Exception ex) {
            Trace.TraceError(ex.ToString());
        }

        private static void Write(string message, EventLogEntryType type) {
            if (!EventLog.SourceExists(Source)) {
                EventLog.CreateEventSource(Source, Protocol);
            }
            EventLog.WriteEntry(Source, message, type);
        }
    }
}
