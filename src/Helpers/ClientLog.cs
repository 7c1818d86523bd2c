/*
 * Wraps the base Log with static client logging calls that write one entry at a time and drop a
 * message equal to the one just before it. Each call waits on the shared doLog event and checks
 * the message against a two-entry history, kept for client messages and separately for each
 * provider name. It then switches Log.Source to the client or provider name, writes, restores the
 * old source, and sets doLog again in finally. Init should run first to set Log.Protocol and the
 * default source.
 */
using PiSoLib.Windows;
using DynDNSService.Library.Properties;
using PiSoLib.Data;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DynDNSService.Library.Helpers {
    /// <summary>
    /// Logging helper for Client
    /// </summary>
    public sealed class ClientLog : Log {

        /// <summary>
        /// Acts as a lock. It starts signalled, WaitOne lets one thread through and resets it, and
        /// the finally block sets it again.
        /// </summary>
        private static AutoResetEvent doLog = new AutoResetEvent(true);
        /// <summary>
        /// Info, Warn and both Error overloads share this history, so an error equal to the
        /// previous info message is suppressed as well.
        /// </summary>
        private static FixedSizedQueue<string> lastclientmessages = new FixedSizedQueue<string>(2);
        /// <summary>
        /// Holds one two-entry history per provider name, created on first use and never removed.
        /// </summary>
        private static Dictionary<string, FixedSizedQueue<string>> lastprovidermessages = new Dictionary<string, FixedSizedQueue<string>>();

        public static void Init() {
            Log.Protocol = Strings.ProtocolName;
            Log.Source = Constants.LOGSOURCE_CLIENT;
        }

        public static void Info(string message, string moredetails = null) {
            try {
                // WaitOne blocks until the previous caller's finally has called Set; because Set
                // sits in finally, an exception while logging does not block later calls.
                doLog.WaitOne();
                doLog.Reset();
                if (!IsClientDouble(message)) {
                    // The previous source is saved and put back so that code reading Log.Source
                    // afterwards sees its own value, not the client source.
                    string oldsource = Log.Source;
                    Log.Source = Constants.LOGSOURCE_CLIENT;
                    Log.Info(message);
                    // Extra details reach the audit log only when the main message was not
                    // suppressed.
                    if (!string.IsNullOrEmpty(moredetails)) {
                        Log.AuditInfo(moredetails);
                    }
                    Log.Source = oldsource;
                }
            } finally {
                doLog.Set();
            }
        }

        /// <summary>
        /// Returns true when the warning was written and false when it repeated the previous client
        /// message.
        /// </summary>
        public static bool Warn(string message, string moredetails = null) {
            try {
                doLog.WaitOne();
                doLog.Reset();
                if (!IsClientDouble(message)) {
                    string oldsource = Log.Source;
                    Log.Source = Constants.LOGSOURCE_CLIENT;
                    Log.Warn(message);
                    if (!string.IsNullOrEmpty(moredetails)) {
                        Log.AuditWarn(moredetails);
                    }
                    Log.Source = oldsource;
                    return true;
                } else {
                    return false;
                }
            } finally {
                doLog.Set();
            }
        }

        public static void Error(string message) {
            try {
                doLog.WaitOne();
                doLog.Reset();
                if (!IsClientDouble(message)) {
                    string oldsource = Log.Source;
                    Log.Source = Constants.LOGSOURCE_CLIENT;
                    Log.Error(message);
                    Log.Source = oldsource;
                }
            } finally {
                doLog.Set();
            }
        }

        public static void Error(Exception ex) {
            try {
                doLog.WaitOne();
                doLog.Reset();
                // The innermost exception's message drives both the duplicate check and the plain
                // error entry; the audit entry gets the whole base exception.
                ex = ex.GetBaseException();
                if (!IsClientDouble(ex.Message)) {
                    string oldsource = Log.Source;
                    Log.Source = Constants.LOGSOURCE_CLIENT;
                    Log.Error(ex.Message);
                    Log.AuditError(ex);
                    Log.Source = oldsource;
                }
            } finally {
                doLog.Set();
            }
        }

        public static bool ProviderInfo(string message, string providername) {
            // A null or empty provider name returns false before the event is waited on, so
            // nothing is logged and no history changes.
            if (string.IsNullOrEmpty(providername))
                return false;
            try {
                doLog.WaitOne();
                doLog.Reset();
                if (!IsProviderDouble(providername, message)) {
                    string oldsource = Log.Source;
                    // The entry is written with the provider's name as source, and the duplicate
                    // check uses that provider's own history, independent of client messages.
                    Log.Source = providername;
                    Log.Info(message);
                    Log.Source = oldsource;
                    return true;
                } else {
                    return false;
                }
            } finally {
                doLog.Set();
            }
        }

        public static bool ProviderWarn(string message, string providername) {
            if (string.IsNullOrEmpty(providername))
                return false;
            try {
                doLog.WaitOne();
                doLog.Reset();
                if (!IsProviderDouble(providername, message)) {
                    string oldsource = Log.Source;
                    Log.Source = providername;
                    Log.Warn(message);
                    Log.Source = oldsource;
                    return true;
                } else {
                    return false;
                }
            } finally {
                doLog.Set();
            }
        }

        public static bool ProviderError(string message, string providername) {
            if (string.IsNullOrEmpty(providername))
                return false;
            try {
                doLog.WaitOne();
                doLog.Reset();
                if (!IsProviderDouble(providername, message)) {
                    string oldsource = Log.Source;
                    Log.Source = providername;
                    Log.Error(message);
                    Log.Source = oldsource;
                    return true;
                } else {
                    return false;
                }
            } finally {
                doLog.Set();
            }
        }

        private static bool IsClientDouble(string message) {
            // The message is stored even when it ends up suppressed, so it becomes the reference
            // for the next call; the very first call returns false because only one entry exists.
            lastclientmessages.Enqueue(message);
            if (lastclientmessages.Count < 2)
                return false;
            // String equality compares contents: Info("A") followed by Error("A") writes only the
            // first entry.
            return lastclientmessages.PeekFirst == lastclientmessages.PeekLast;
        }

        /// <summary>
        /// The first call for a provider creates its queue; every message is stored for comparison.
        /// </summary>
        private static bool IsProviderDouble(string providername, string message) {
            if (!lastprovidermessages.ContainsKey(providername)) {
                lastprovidermessages.Add(providername, new FixedSizedQueue<string>(2));
            }
            lastprovidermessages[providername].Enqueue(message);
            // A provider's first message is never suppressed.
            if (lastprovidermessages[providername].Count < 2)
                return false;
            return lastprovidermessages[providername].PeekFirst == lastprovidermessages[providername].PeekLast;
        }

    }
}
