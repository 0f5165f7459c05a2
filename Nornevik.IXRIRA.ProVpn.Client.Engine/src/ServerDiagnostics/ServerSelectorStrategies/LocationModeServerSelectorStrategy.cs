using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies
{
    /// <summary>
    /// Strategy class to select the best server in terms of location
    /// </summary>
    internal class LocationModeServerSelectorStrategy : ServerSelectorBase, IServerSelectorStrategy
    {
        /// <summary>
        /// The constant used select diagnostics message based on sender
        /// </summary>
        private const string Component = "LocationModeSelection";

        /// <summary>
        /// The constructor to initialize a new instance of  the <see cref="LocationModeServerSelectorStrategy" /> class
        /// </summary>
        /// <param name="testFactory">Abstract of factory class to create tests</param>
        /// <param name="options">opetions to initialize the object</param>
        /// <exception cref="ArgumentNullException">If nay parameter provided null</exception>
        public LocationModeServerSelectorStrategy(ITestFactory testFactory, ServerSelectorOptions options)
            : base(testFactory, options)
        {
        }
               
        /// <summary>
        /// Tests the preselected servers to find the best server
        /// </summary>
        /// <param name="cancellationToken">The cancellation token instance</param>        
        /// <returns></returns>
        public async Task<Server> ServerSelectTest(CancellationToken cancellationToken)
        {
            // Only servers of the chosen location are considered, filtered by the load threshold
            // with unknown loads kept.
            var testServers = ServerSelectCriteria();

            testServers.LogServersUnderTest();

            // Only one option
            if (testServers.Length == 1)
            {
                // Skipping the ping when only one server is left avoids a pointless test; an empty
                // list still reaches PerformTest.
                return testServers.Single();
            }

            // Test
            var dicResult = await PerformTest(testServers, cancellationToken);
            return FastestServerFromResultsGet(dicResult);
        }

        /// <summary>
        /// Select the best servers considering the criterias 
        /// </summary>
        internal Server[] ServerSelectCriteria()
        {            
            // An unknown load ranks as 1 within a distance group, so it comes after every known
            // load at or below the threshold. The stable sort keeps that order through grouping by
            // distance; servers with a known load are then placed first and the list is capped at
            // six.
            var servers = Options.ServerSelected.Servers     
           .OrderBy(a => a.LoadPercentage == null ? 1 : a.LoadPercentage.Value)
           .Where(t => t.LoadPercentage == null || t.LoadPercentage <= loadThreshold)
           .OrderBy(a => a.DistanceInKm)
           .GroupBy(grp => grp.DistanceInKm)
           .OrderBy(grp => grp.Key)
           .SelectSequentially()
           .OrderByDescending(a => a.LoadPercentage.HasValue)
           .Take(testServersMaxCount)
           .ToArray();
            return servers;
        }
    }
}
