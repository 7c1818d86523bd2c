/*
 * Checks ServiceLog and ClientLog against the "DynDNS Service 2" event log and the Trace audit
 * trail. Each test tags its messages with a fresh GUID, so Entries only matches this run's
 * entries, by exact message text. AssertLogged demands exactly one such entry with a given source
 * and type. Audited captures whatever Trace output an action produces.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DynDNSService.Library.Helpers;
using Xunit;

// The loggers share Log's static source and their histories: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DynDNSService.Library.Tests {
    public class LogTests {
        private static EventLogEntry[] Entries(string text) {
            // Both loggers are expected to write into this one log; only the entry's source tells
            // them apart.
            using (EventLog log = new EventLog("DynDNS Service 2")) {
                return log.Entries.Cast<EventLogEntry>().Where(entry => entry.Message == text).ToArray();
            }
        }

        private static void AssertLogged(string text, string source, EventLogEntryType type) {
            // Single fails on zero or on two matches, so a dropped repeat shows up here as exactly
            // one entry.
            EventLogEntry entry = Assert.Single(Entries(text));
            Assert.Equal(source, entry.Source);
            Assert.Equal(type, entry.EntryType);
        }

        /// <summary>
        /// The listener is attached only for the action and removed in finally, so a failing assert
        /// inside the action leaves no listener behind for later tests.
        /// </summary>
        private static string Audited(Action log) {
            StringWriter writer = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try {
                log();
                listener.Flush();
            } finally {
                Trace.Listeners.Remove(listener);
            }
            return writer.ToString();
        }

        [Fact]
        public void ServiceLogWritesUnderItsSourceAndDropsAnImmediateRepeat() {
            string text = Guid.NewGuid().ToString();
            ServiceLog.Init();
            // With two arguments, the first is expected in the event log (checked below) and the
            // second in the audit trail.
            Assert.Contains(text + "di", Audited(() => ServiceLog.Info(text + "i", text + "di")));
            Assert.Contains(text + "dw", Audited(() => Assert.True(ServiceLog.Warn(text + "w", text + "dw"))));
            // The same text again right away returns false and, as the later AssertLogged shows,
            // writes no second entry.
            Assert.False(ServiceLog.Warn(text + "w"));
            ServiceLog.Error(text + "e");
            // The inner exception's message is expected to appear as the whole text of an Error
            // entry.
            ServiceLog.Error(new Exception("outer", new Exception(text + "x")));
            // An empty source makes ProviderInfo return false without blocking the ProviderError
            // of the same text that follows; that error lands under the source "Provider " + text.
            Assert.False(ServiceLog.ProviderInfo(text + "p", ""));
            Assert.True(ServiceLog.ProviderError(text + "p", "Provider " + text));
            Assert.False(ServiceLog.ProviderError(text + "p", "Provider " + text));

            AssertLogged(text + "i", "DynDNS Service 2", EventLogEntryType.Information);
            AssertLogged(text + "w", "DynDNS Service 2", EventLogEntryType.Warning);
            AssertLogged(text + "e", "DynDNS Service 2", EventLogEntryType.Error);
            AssertLogged(text + "x", "DynDNS Service 2", EventLogEntryType.Error);
            AssertLogged(text + "p", "Provider " + text, EventLogEntryType.Error);

            ClientLog.Init();
            // The 200 concurrent writes must not throw; afterwards ServiceLog.Source reports the
            // client source, since both loggers share Log's static source.
            Parallel.For(0, 200, i => ServiceLog.Info(text + i));
            Assert.Equal("DynDNS Client 2", ServiceLog.Source);
        }

        [Fact]
        public void ClientLogWritesUnderItsSourceWithHistoriesOfItsOwn() {
            string text = Guid.NewGuid().ToString();
            ServiceLog.Init();
            ServiceLog.Info(text);
            ClientLog.Init();
            // Text that ServiceLog already wrote is still written by ClientLog, because each
            // logger keeps its own history.
            Assert.Contains(text + "di", Audited(() => ClientLog.Info(text, text + "di")));
            Assert.Contains(text + "dw", Audited(() => Assert.True(ClientLog.Warn(text + "w", text + "dw"))));
            Assert.False(ClientLog.Warn(text + "w"));
            // With a real source, ProviderInfo returns true on first use and false for the
            // immediate repeat.
            Assert.True(ClientLog.ProviderInfo(text + "p", "Provider " + text));
            Assert.False(ClientLog.ProviderInfo(text + "p", "Provider " + text));

            // Entries returns entries in log order: the service entry first, then the client one.
            Assert.Equal(new[] { "DynDNS Service 2", "DynDNS Client 2" }, Entries(text).Select(entry => entry.Source));
            AssertLogged(text + "w", "DynDNS Client 2", EventLogEntryType.Warning);
            AssertLogged(text + "p", "Provider " + text, EventLogEntryType.Information);

            ServiceLog.Init();
            Parallel.For(0, 200, i => ClientLog.Info(text + i));
            Assert.Equal("DynDNS Service 2", ClientLog.Source);
        }
    }
}
