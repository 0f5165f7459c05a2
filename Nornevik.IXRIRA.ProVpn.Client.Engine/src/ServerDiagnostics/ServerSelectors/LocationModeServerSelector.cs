/*
 * Picks a server from the servers of the currently selected location. Servers that are not
 * overloaded are ranked by whether load is known, then distance, then load, and the first six are
 * kept. When more than one remains, all are pinged concurrently with one shared ping test and
 * failures are collected and logged. The quickest responder wins, with known-load servers still
 * preferred.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
    using Entities;
    using Nornevik.Ixrira.Vpn.Client.Messages;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Test;
    using Util;

    internal class LocationModeServerSelector : ServerSelector
    {

        public LocationModeServerSelector(ITestFactory testFactory, ServerSelectorOptions options)
            : base(testFactory, options)
        {
        }

        public override async Task<Server> ServerSelectAsync(CancellationToken cancellationToken)
        {
            Server selectedServer = null;
            // Ordering runs before filtering and Where preserves it, so an unknown-load server
            // trails every known-load one. A load of exactly 0.99 is kept and 1.0 is dropped.
            Server[] serversUnderTest = Options.ServerSelected.Servers
                .OrderByDescending(x => x.LoadPercentage.HasValue)
                .ThenBy(s => s.DistanceInKm)
                .ThenBy(s => s.LoadPercentage)
                .Where(y => (y.LoadPercentage <= 0.99 && y.LoadPercentage.HasValue) || !y.LoadPercentage.HasValue).
                    Take(6).
                    ToArray();

            ServersUnderTestLog(serversUnderTest);
            // Empty input yields null, and one candidate skips pinging entirely.
            if (serversUnderTest.Length == 1)
            {
                selectedServer = serversUnderTest.Single();
            }
            else if (serversUnderTest.Length > 1)
            {
                selectedServer = await ServerSelectAsync(serversUnderTest, cancellationToken);
            }

            return selectedServer;
        }

        private async Task<Server> ServerSelectAsync(Server[] testServers, CancellationToken cancellationToken)
        {
            Dictionary<Server, PingTestResult> results = new Dictionary<Server, PingTestResult>();
            List<Exception> exceptions = new List<Exception>();
            PingTestOptions pingTestOptions = new PingTestOptions(5, TimeSpan.FromSeconds(1), null);
            // The shared test is disposed only after Task.WhenAll has awaited every ping.
            using (ITest<PingTestResult> pingTest = TestFactory.PingTestCreate(pingTestOptions))
            {
                await Task.WhenAll(
                    testServers.Select(
                        async (Server server) =>
                        {
                            TaskResult<PingTestResult> pingTestResult = await PingTestTry(pingTest, server, cancellationToken);
                            // The lambdas finish on their own schedule, so one lock covers both
                            // collections.
                            lock (results)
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

            // An exception carrying all failures is thrown only if every ping failed; otherwise
            // failures are just logged.
            if (results.Count == 0)
            {
                throw new ServerSelectorException("Tests failed for all servers", new AggregateException(exceptions));
            }
            else if (exceptions.Count > 0)
            {
                AggregateException exception = new AggregateException(exceptions);
                MessageService.Log("ENG.HMC.000002", exception.ToString());
            }

            return FastestServerFromResultsGet(results);
        }

        private async Task<TaskResult<PingTestResult>> PingTestTry(ITest<PingTestResult> pingTest, Server server, CancellationToken cancellationToken)
        {
            PingTestResult result = null;
            Exception exception = null;
            // Because parsing happens outside the try, a bad address is not recorded as a failed
            // test but propagates and faults the whole wait.
            IPAddress ipAddress = IPAddress.Parse(server.IpAddress);
            try
            {
                result = await pingTest.RunAsync(ipAddress, cancellationToken);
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

        private static Server FastestServerFromResultsGet(Dictionary<Server, PingTestResult> pingResults)
        {
            // Ping is the average round trip rounded to whole milliseconds, and ties on ping fall
            // to distance, then load. For example, two known-load servers at 31.2 ms and 30.8 ms
            // both round to 31, so the nearer one wins.
            return pingResults
                .Select(x =>
                    new
                    {
                        Server = x.Key,
                        Ping = Math.Round(x.Value.RoundTripTimeAverage.TotalMilliseconds)
                    })
                .OrderByDescending(x => x.Server.LoadPercentage.HasValue)
                .ThenBy(x => x.Ping)
                .ThenBy(x => x.Server.DistanceInKm)
                .ThenBy(x => x.Server.LoadPercentage)
                .First().Server;
        }

        private static void ServersUnderTestLog(IEnumerable<Server> servers)
        {
            int i = 1;
            foreach (Server server in servers)
            {
                // The counter starts at 1 and prints as two digits, such as 01.
                MessageService.Log("ENG.HMC.000006", i++.ToString("00.##"), server.Id, server.IpAddress);
            }
        }
    }
}
