/*
 * Measures latency to a server by sending a configured number of pings one after another. RunAsync
 * collects the PingResult of each ping and passes only the successful round-trip times to
 * PingTestResult, whose constructor throws when none succeeded. PingCreate is virtual, so a
 * subclass can supply another IPing.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Util;
using Nornevik.Util.Time;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class PingTest : ITest<PingTestResult>
	{
		private readonly PingTestOptions _pingTestOptions;

		public PingTest(PingTestOptions pingTestOptions)
		{
			if (pingTestOptions == null)
			{
				throw Error.ArgumentNull(nameof(pingTestOptions));
			}
			if (pingTestOptions.Count <= 0)
			{
				throw Error.ArgumentOutOfRange(nameof(pingTestOptions.Count),
					$"A count > 0 pings is required to perform a meaningful test" + $"but was '{pingTestOptions.Count}'.");
			}
			if (pingTestOptions.Timeout.TotalMilliseconds <= 0)
			{
				throw Error.ArgumentOutOfRange(nameof(pingTestOptions.Timeout),
					"A timeout > 0ms is required to perform a meaningful test " +
					$"but was '{pingTestOptions.Timeout.TotalMilliseconds}'.");
			}
			// The interval must lie between 0.1 and 1.0 seconds inclusive, and the one-second
			// default in the options sits at the upper bound.
			if (pingTestOptions.Interval.TotalSeconds < (0.1) ||
				(pingTestOptions.Interval.TotalSeconds > (1.0)))
			{
				throw Error.ArgumentOutOfRange(nameof(pingTestOptions.Interval),
					$"Interval is required to be in range [0.1, 1.0] but was '{pingTestOptions.Interval}'.");
			}

			_pingTestOptions = pingTestOptions;
		}

		public async Task<PingTestResult> RunAsync(IPAddress serverIpAddress, CancellationToken cancellationToken)
		{
			var pingResults = await RunPingsSequentially(serverIpAddress, _pingTestOptions.Count, cancellationToken);

			return
				new PingTestResult(
					pingResults.Where(x => x.IPStatus == System.Net.NetworkInformation.IPStatus.Success)
						.Select(x => x.RoundTripTime).ToArray());
		}

		protected virtual IPing PingCreate()
		{
			return new PingWrapper();
		}

		private async Task<PingResult[]> RunPingsSequentially(IPAddress ipAddress, int count,
			CancellationToken cancellationToken)
		{
			var pingResults = new PingResult[count];

			for (var current = 0; current < count; current++)
			{
				pingResults[current] = await PingAsync(ipAddress, cancellationToken);

				// The delay only runs between pings, so five pings at a one-second interval wait
				// four seconds in total.
				if (current < count - 1)
				{
					await TimeService.Delay(_pingTestOptions.Interval, cancellationToken);
				}
			}

			return pingResults;
		}

		private async Task<PingResult> PingAsync(IPAddress ipAddress, CancellationToken cancellationToken)
		{
			PingResult pingResult = null;

			cancellationToken.ThrowIfCancellationRequested();

			// A fresh ping object is created for each attempt and disposed after its reply.
			using (var ping = PingCreate())
			{
				// Cancellation during a send calls SendAsyncCancel. The registration is released
				// before the ping object is disposed.
				using (cancellationToken.Register(() => { ping.SendAsyncCancel(); }))
				{
					// The int cast truncates the timeout to whole milliseconds.
					pingResult = await ping.SendPingAsync(ipAddress, (int) _pingTestOptions.Timeout.TotalMilliseconds);
				}
			}
			return pingResult;
		}

		public void Dispose()
		{
		}
	}
}
