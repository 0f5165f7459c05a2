/*
 * Picks a server for anti-censorship mode. Candidates must be outside the original country,
 * flagged as suitable and not overloaded; they are ranked by whether load is known, then distance,
 * then load, and cut to six. If more than one remains, all are pinged at once through one shared
 * ping test. PingTestTry turns each ping into a success or a failure, and
 * FastestServerFromResultsGet ranks the successes.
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

    internal class AntiCensorshipModeServerSelector : ServerSelector
    {
        public AntiCensorshipModeServerSelector(ITestFactory testFactory, ServerSelectorOptions options)
            : base(testFactory, options)
        {
        }

        public override async Task<Server> ServerSelectAsync(CancellationToken cancellationToken)
        {
            Server selectedServer = null;
            // Servers with a known load sort ahead of those without, so a server at 0.5 load and
            // 100 km comes before one with unknown load at 10 km. Where keeps that order. A load
            // above 0.99 is dropped, while an unknown load is kept.
            Server[] serversUnderTest = Options
                .AllServers
                .OrderByDescending(x => x.LoadPercentage.HasValue)
                .ThenBy(s => s.DistanceInKm)
                .ThenBy(s => s.LoadPercentage)
                .Where(x => x.CountryCode != Options.OriginalCountryCode
                    && ((x.LoadPercentage <= 0.99 && x.LoadPercentage.HasValue) || !x.LoadPercentage.HasValue)
                    && x.SuitableForAnticensorship
                )
                .Take(6)
                .ToArray();

            ServersUnderTestLog(serversUnderTest);
            // With no candidates the method returns null, and a single candidate is returned
            // without being pinged.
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
            // One ping test instance serves every server at once and is disposed only after all
            // pings finish.
            using (ITest<PingTestResult> pingTest = TestFactory.PingTestCreate(pingTestOptions))
            {
                await Task.WhenAll(
                    testServers.Select(
                        async (Server server) =>
                        {
                            TaskResult<PingTestResult> pingTestResult = await PingTestTry(pingTest, server, cancellationToken);
                            // Pings complete concurrently, so this lock guards both the results
                            // dictionary and the exception list.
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

            // Selection fails only when no server answered; partial failures are logged and the
            // reachable servers still compete.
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
            // Parsing sits before the try, so a malformed address is not recorded as a failed test
            // and faults the whole Task.WhenAll instead.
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
            // A server with known load wins before ping is compared, so a known-load server at 80
            // ms beats an unknown-load one at 20 ms. Averages are rounded to whole milliseconds,
            // so 20.4 and 19.6 both become 20 and distance then decides.
            return pingResults
                .Select(x => new { Server = x.Key, Ping = Math.Round(x.Value.RoundTripTimeAverage.TotalMilliseconds) })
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
                // Positions are written as two digits, so the first server logs as 01.
                MessageService.Log("ENG.HMC.000006", i++.ToString("00.##"), server.Id, server.IpAddress);
            }
        }
    }
}
