/*
 * Records every logger call as a tuple for tests that install it with LoggerService.LoggerSet. The
 * assembly attribute turns off parallel test runs, so tests that swap this static logger never run
 * at the same time.
 */
using System.Collections.Generic;
using Nornevik.Util.Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// An ILogger that keeps every call, for tests that set it with LoggerService.LoggerSet.
    /// </summary>
    public class RecordingLogger : ILogger
    {
        /// <summary>
        /// Tests read this public list directly, and its indices follow the order of the calls.
        /// </summary>
        public readonly List<(Severity Severity, string Category, string Message, string MessageId)> Entries =
            new List<(Severity, string, string, string)>();

        public void Log(Severity severity, string category, string message, string messageId = null)
        {
            // The lock keeps Adds from several threads from corrupting the list.
            lock (Entries)
                Entries.Add((severity, category, message, messageId));
        }

        public void DiagnosticsLog(Severity severity, string category, string message, string messageId = null)
        {
            // Diagnostics calls go into the same list and cannot be told apart from Log calls.
            Log(severity, category, message, messageId);
        }
    }
}
