/*
 * Pings a set of servers concurrently and picks the best one from the results. PerformTest runs
 * one shared ping test against every server, keeps the successes in a dictionary keyed by server,
 * and logs any partial failures. That dictionary is the input FastestServerFromResultsGet expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
	internal abstract class ServerSelectorBase
	{
		protected const int testServersMaxCount = 6;
		protected const double loadThreshold = 0.99;

		protected ITestFactory TestFactory { get; }

		protected ServerSelectorOptions Options { get; }

		public ServerSelectorBase(ITestFactory testFactory, ServerSelectorOptions options)
		{
			if (testFactory == null)
			{
				throw Error.ArgumentNull(nameof(testFactory));
			}
			if (options == null)
			{
				throw Error.ArgumentNull(nameof(options));
			}

			TestFactory = testFactory;
			Options = options;
		}

		/// <summary>
		/// Throws ServerSelectorException only when no server succeeded, which includes an empty
		/// testServers array. A server equal to one already added makes Dictionary.Add throw, and
		/// that exception surfaces through WhenAll.
		/// </summary>
		public async Task<Dictionary<Server, PingTestResult>> PerformTest(Server[] testServers,
			CancellationToken cancellationToken)
		{
			var results = new Dictionary<Server, PingTestResult>();
			var exceptions = new List<Exception>();
			var resultsLock = new object();

			// Each server gets five pings with a one-second timeout each, and the interval stays
			// at its one-second default.
			var pingTestOptions = new PingTestOptions(5, TimeSpan.FromSeconds(1));
			using (var pingTest = TestFactory.PingTestCreate(pingTestOptions))
			{
				await Task.WhenAll(
					testServers.Select(async server =>
					{
						var pingTestResult = await server.PingTestTry(pingTest, cancellationToken);
						// The per-server continuations can finish on different threads, so both
						// collections are only touched under this lock.
						lock (resultsLock)
						{
							if (pingTestResult.IsSuccess)
							{
								results.Add(server, pingTestResult.Result);
							}
							else
							{
								exceptions.Add(pingTestResult.Exception);
							}
						}
					})
					);
			}

			if (results.Count == 0)
			{
				throw new ServerSelectorException("Tests failed for all servers", new AggregateException(exceptions));
			}

			if (exceptions.Count > 0)
			{
				AggregateException exception = new AggregateException(exceptions);
				MessageService.Log("ENG.HMC.000002", exception.ToString());
			}

			return results;
		}

		public Server FastestServerFromResultsGet(Dictionary<Server, PingTestResult> pingResults)
		{
			// Servers with a known load sort first because true orders above false when
			// descending. Ties are then broken by average ping rounded to whole milliseconds, then
			// distance, then load: 19.6 ms and 20.4 ms both become 20, so distance decides. First
			// throws on an empty dictionary.
			return pingResults.Select(x => new
			{
				Server = x.Key,
				Ping = x.Value.RoundTripTimeAverage.TotalMilliseconds
			}).Select(x => new
			{
				x.Server,
				Ping = Math.Round(x.Ping)
			}).OrderByDescending(x => x.Server.LoadPercentage != null)
				.ThenBy(x => x.Ping)
				.ThenBy(x => x.Server.DistanceInKm)
				.ThenBy(x => x.Server.LoadPercentage)
				.First()
				.Server;
		}
	}
}
