using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies
{
    /// <summary>
    /// Strategy class to select the best server in terms of anticensorship
    /// </summary>
    internal class AntiCensorshipModeServerSelectorStrategy : ServerSelectorBase, IServerSelectorStrategy
    {
        /// <summary>
        /// The constant used select diagnostics message based on sender
        /// </summary>
        private const string Component = "AntiCensorshipServerSelector";

        /// <summary>
        /// The constructor to initialize a new instance of  the <see cref="AntiCensorshipModeServerSelectorStrategy" /> class
        /// </summary>
        /// <param name="testFactory">Abstract of factory class to create tests</param>
        /// <param name="options">opetions to initialize the object</param>
        /// <exception cref="ArgumentNullException">If nay parameter provided null</exception>
        public AntiCensorshipModeServerSelectorStrategy(ITestFactory testFactory, ServerSelectorOptions options)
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
            // The shortlist leaves out servers in the user's original country, servers over the
            // load threshold and servers not marked suitable for anticensorship.
            var testServers = ServerSelectCriteria();

            testServers.LogServersUnderTest();
            // Only one option
            if (testServers.Length == 1)
            {
                // An empty shortlist is not handled here and goes on to PerformTest with no
                // servers.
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
            // Sorting by load first, with an unknown load counted as 1, fixes the order inside
            // each distance group, since OrderBy and GroupBy keep the earlier order for equal
            // keys. Groups are then taken in order of increasing distance, servers with a known
            // load are moved ahead, and at most six are kept.
            var serversUnderMaximumDistance = Options.AllServers
                .OrderBy(a => a.LoadPercentage == null ? 1 : a.LoadPercentage.Value)
                .Where(x => x.CountryCode != Options.OriginalCountryCode &&
                            (x.LoadPercentage <= loadThreshold || x.LoadPercentage == null) && x.SuitableForAnticensorship)
                .OrderBy(a => a.DistanceInKm)
                .GroupBy(grp => grp.DistanceInKm)
                .OrderBy(grp => grp.Key)
                .SelectSequentially()
                .OrderByDescending(a => a.LoadPercentage.HasValue)
                .Take(testServersMaxCount)
                .ToArray();
            return serversUnderMaximumDistance;
        }        
    }
}
