/*
 * Measures round-trip times to a server by running the system ping program and parsing its text
 * output. RunAsync first waits a small random delay. It then starts ping on a pool thread with
 * count, interval and total-timeout arguments and reads all its output. ResultsParse collects the
 * reply times up to the summary line. Cancellation kills a started process. Packet-loss or alarm
 * lines become a PingException, and output with no reply times throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Util;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.ServerDiagnostics
{
    internal class PingTest : ITest<PingTestResult>, IDisposable
    {
        #region variables

        /// <summary>
        /// Group names are shared by the regexes and by the lookups in ResultsParse, so each name
        /// must match in both places.
        /// </summary>
        private const string RttKey = "rtt";

        private const string MinKey = "min";
        private const string AvgKey = "avg";
        private const string MaxKey = "max";
        private const string DevKey = "stdDev";

        /// <summary>
        /// Matches one reply line, for example "64 bytes from host: icmp_seq=0 ttl=57 time=12.345
        /// ms", and captures 12.345 as rtt.
        /// </summary>
        private readonly Regex _rttRegex = new Regex($@"\d+ bytes from .+: icmp_seq=\d+ ttl=\d+ time=(?<{RttKey}>[\d\.]+) ms");
        /// <summary>
        /// Matches the closing statistics line; ResultsParse uses a match only as its signal to
        /// stop reading.
        /// </summary>
        private readonly Regex _resultRegex = new Regex($@"round-trip min\/avg\/max\/stddev = "
            + $@"(?<{MinKey}>[\d\.]+)\/(?<{AvgKey}>[\d\.]+)\/(?<{MaxKey}>[\d\.]+)\/(?<{DevKey}>[\d\.]+) ms");

        private readonly int _count;
        private readonly TimeSpan _timeout;
        private readonly TimeSpan _interPingInterval;

        /// <summary>
        /// Exclusive upper bound for Random.Next, so start delays fall between 0 and 299
        /// milliseconds.
        /// </summary>
        private const int OffsetSpreadMilliseconds = 300;

        /// <summary>
        /// One generator for every start delay of this test, so delays drawn together differ.
        /// </summary>
        private readonly Random _random = new Random();

        #endregion

        public PingTest(PingTestOptions options)
        {
            if (options == null)
            {
                throw Error.ArgumentNull(nameof(options));
            }

            _count = options.Count;
            _interPingInterval = options.Interval;
            // The per-ping timeout is scaled by the count: Timeout 2 s with Count 5 gives 10 s,
            // which is passed to ping as -t.
            _timeout = TimeSpan.FromMilliseconds(options.Timeout.TotalMilliseconds * options.Count);
        }

        public async Task<PingTestResult> RunAsync(IPAddress serverIpAddress, CancellationToken cancellationToken)
        {
            if (serverIpAddress == null) throw Error.ArgumentNull(nameof(serverIpAddress));

            // A cancellation during this wait throws before any process exists.
            await Task.Delay(StartTaskDelayNext(), cancellationToken);
            var pingResult = await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Read by the cancellation callback, which may fire before Start returns; calling
                // Kill on an unstarted Process throws, so the flag guards it.
                var didProcessStart = false;
                using (var process = new Process())
                using (cancellationToken
                    .Register(() =>
                    {
                        if (didProcessStart)
                        {
                            process.Kill();
                        }
                    }))
                {
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = "/sbin/ping",
                        Arguments = PingProcessArgumentsGet(serverIpAddress),
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true
                    };

                    didProcessStart = process.Start();
                    // ReadToEnd returns once ping closes its output, on exit or kill; reading
                    // before WaitForExit keeps a full output pipe from stalling the process.
                    var output = process.StandardOutput.ReadToEnd();

                    process.WaitForExit();
                    // A kill triggered by cancellation leaves partial output; this turns it into
                    // OperationCanceledException instead of parsing it.
                    cancellationToken.ThrowIfCancellationRequested();
                    try
                    {
                        return ResultsParse(output);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new PingException($"Ping request to:{serverIpAddress} timed out.", ex);
                    }
                }
            }, cancellationToken);

            // The parsed round-trip times are copied into a fresh result.
            return new PingTestResult(pingResult.RoundTripTimes.ToArray());
        }

        #region Private Methods

        private TimeSpan StartTaskDelayNext()
        {
            var milliseconds = _random.Next(0, OffsetSpreadMilliseconds);
            return TimeSpan.FromMilliseconds(milliseconds);
        }

        private string PingProcessArgumentsGet(IPAddress serverIpAddress)
        {
            // Invariant culture keeps decimal points; Count 4, Interval 0.5 s and total timeout 8
            // s give "-c 4 -i 0.5 -t 8 " followed by the address.
            return string.Format(CultureInfo.InvariantCulture, "-c {0} -i {1} -t {2} {3}", _count, _interPingInterval.TotalSeconds, _timeout.TotalSeconds, serverIpAddress);
        }

        private PingTestResult ResultsParse(string resultsOutput)
        {
            var times = new List<TimeSpan>();
            using (var reader = new StringReader(resultsOutput))
            {
                string line;
                do
                {
                    line = reader.ReadLine();
                    // A null line means end of output; continue then jumps to the while test,
                    // which ends the loop. Header and separator lines are skipped.
                    if (line == null || line.StartsWith("\n", StringComparison.Ordinal)
                        || line.StartsWith("---", StringComparison.Ordinal) || line.StartsWith("PING", StringComparison.Ordinal)) continue;

                    // Either text aborts parsing as a timeout, even when some replies were already
                    // collected.
                    if (line.Contains("Alarm clock: 14") || line.Contains("100.0% packet loss"))
                    {
                        throw new TimeoutException(line);
                    }

                    // The summary comes after every reply line, so reading stops here with the
                    // times gathered so far.
                    if (_resultRegex.Match(line).Success)
                    {
                        break;
                    }

                    var match = _rttRegex.Match(line);
                    // Lines that are neither replies nor the summary are ignored.
                    if (!match.Success) continue;

                    var milliseconds = double.Parse(match.Groups[RttKey].Value, CultureInfo.InvariantCulture);
                    times.Add(TimeSpanHelper.FromPreciseMilliseconds(milliseconds));
                } while (line != null);
            }

            // Output without a single reply is an error rather than an empty result.
            if (times.Count == 0) throw new InvalidOperationException(string.Empty);

            return new PingTestResult(times.ToArray());
        }

        #endregion Private Methods

        /// <summary>
        /// Holds nothing to release; each ping process is disposed inside RunAsync.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
