using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
    /// <summary>
    /// Strategy to select the best server in terms of privacy
    /// </summary>
    internal class PrivacyModeServerSelector : ServerSelector
    {
        /// <summary>
        /// The constructor to initialize a new instance of  the <see cref="PrivacyModeServerSelector" /> class
        /// </summary>
        /// <param name="testFactory">Abstract of factory class to create tests</param>
        /// <param name="options">opetions to initialize the object</param>
        /// <exception cref="ArgumentNullException">If nay parameter provided null</exception>
        public PrivacyModeServerSelector(ITestFactory testFactory, ServerSelectorOptions options)
            : base(testFactory, options)
        {
            // Checked after the base constructor has rejected null options, so Options is never
            // null here; an empty list is refused up front rather than failing later during
            // selection.
            if (Options.AllServers.Count == 0)
            {
                throw Error.InvalidOperation($"{nameof(Options.AllServers)} must not be an empty collection");
            }
        }

        /// <summary>
        /// Take the servers, criterias, Selects the best server
        /// </summary>
        /// <param name="cancellationToken">The cancellation token instance</param>        
        /// <returns>Returns the best server</returns>
        public override async Task<Server> ServerSelectAsync(CancellationToken cancellationToken)
        {
            Server result = null;
            // Servers with a known load sort first, then nearest, then least loaded; servers over
            // 99% load are dropped and at most six are kept. A null load passes the filter because
            // a comparison with null is false but the explicit null check is true.
            var sortedServers = Options.AllServers.OrderByDescending(x => x.LoadPercentage.HasValue)
                                .ThenBy(x => x.DistanceInKm)
                                .ThenBy(x => x.LoadPercentage).Where(y => y.LoadPercentage <= 0.99 || y.LoadPercentage == null).Take(6).ToArray();   
            ServersUnderTestLog(sortedServers);

            // One candidate is returned without pinging. If every server is over the load limit
            // the array is empty and the method returns null instead of throwing.
            if (sortedServers.Length == 1)
            {
                result = sortedServers.Single();
            }
            else if (sortedServers.Length > 1)
            {
                result = await ServerSelectAsync(sortedServers, cancellationToken);
            }

            return result;
        }

        // Ping the test servers to find the best server regarding to RTT
        private async Task<Server> ServerSelectAsync(Server[] testServers, CancellationToken cancellationToken)
        {
            var results = new Dictionary<Server, PingTestResult>();
            var exceptions = new List<Exception>();
            // Each server gets five pings with a one-second timeout; a single ping test instance
            // is shared by all parallel runs and disposed only after all of them finish.
            var pingTestOptions = new PingTestOptions(5, TimeSpan.FromSeconds(1), null);
            using (var pingTest = TestFactory.PingTestCreate(pingTestOptions))
            {
                // The lambdas run concurrently, so they add to the Dictionary and List only under
                // the lock.
                await Task.WhenAll(
                    testServers.Select(
                        async server =>
                        {
                            TaskResult<PingTestResult> pingTestTaskResult = await PingTestTry(pingTest, server, cancellationToken);
                            lock (results)
                            {
                                if (pingTestTaskResult.IsSuccess)
                                {
                                    results.Add(server, pingTestTaskResult.Result);
                                }
                                else
                                {
                                    exceptions.Add(pingTestTaskResult.Exception);
                                }
                            }
                        }));
            }

            // Throws only when every server failed; partial failures are logged and the fastest
            // responding server is still chosen.
            if (results.Count == 0)
            {
                throw new ServerSelectorException("Tests failed for all servers", new AggregateException(exceptions));
            }

            if (exceptions.Count > 0)
            {
                var aggregateException = new AggregateException(exceptions);

                MessageService.Log("ENG.HMC.000002", aggregateException.ToString());
            }

            return FastestServerFromResultsGet(results);
        }

        private async Task<TaskResult<PingTestResult>> PingTestTry(ITest<PingTestResult> pingTest, Server server, CancellationToken cancellationToken)
        {
            PingTestResult result = null;
            Exception exception = null;
            // Parse throws for a malformed address before the try block, so it faults the whole
            // selection instead of being recorded as a per-server failure.
            var ip = IPAddress.Parse(server.IpAddress);
            try
            {
                result = await pingTest.RunAsync(ip, cancellationToken);
               
                MessageService.Log("ENG.HMC.000007", server.Id, server.IpAddress, result.ToString());
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                exception = ex;   
            }

            return new TaskResult<PingTestResult>(result, exception == null, exception);
        }
        
        /// <summary>
        /// pingResults is not empty
        /// </summary>
        private static Server FastestServerFromResultsGet(Dictionary<Server, PingTestResult> pingResults)
        {
            // The average round trip is rounded to whole milliseconds, so 20.4 ms and 19.6 ms both
            // become 20 and the tie falls to distance and then load. Servers with a known load
            // still win over faster ones with an unknown load.
            return pingResults.Select(x => new { Server = x.Key, Ping = Math.Round(x.Value.RoundTripTimeAverage.TotalMilliseconds) })
                .OrderByDescending(x => x.Server.LoadPercentage.HasValue)
                .ThenBy(x => x.Ping)
                .ThenBy(x => x.Server.DistanceInKm)
                .ThenBy(x => x.Server.LoadPercentage)
                .First().Server;
        }

        /// <summary>
        /// Logs the selected servers for the purpose of diagnostics
        /// </summary>
        /// <param name="servers">Servers that are selected based on its unknown status, distance and load</param>
        private static void ServersUnderTestLog(IEnumerable<Server> servers)
        {
            var index = 1;
            foreach (var server in servers)
            {
                // Indexes are printed as two digits starting at 01, e.g. 01 to 06 for a full
                // shortlist.
                MessageService.Log("ENG.HMC.000006", index++.ToString("00"), server.Id, server.IpAddress);
            }
        }
    }
}
