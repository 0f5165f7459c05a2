/*
 * Chooses a server for privacy mode. It shortlists lower-load servers spread across distances,
 * then, unless only one candidate remains, tests them and takes the fastest.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies
{
	internal class PrivacyModeServerSelectorStrategy: ServerSelectorBase, IServerSelectorStrategy
	{

		#region Class Members

		private const string Component = "PrivacyModeServerSelector";

		#endregion


		#region Constructors

		public PrivacyModeServerSelectorStrategy(ITestFactory testFactory, ServerSelectorOptions options) : base(testFactory, options) { }

		#endregion


		#region Utilities

		#region Public Methods

		public async Task<Server> ServerSelectTest(CancellationToken cancellationToken)
		{
			var serversUnderTest = ServerSelectCriteria();
			serversUnderTest.LogServersUnderTest();

			// A single candidate is returned at once, skipping PerformTest.
			if (serversUnderTest.Length==1)
			{
				return serversUnderTest.Single();
			}

			var results = await PerformTest(serversUnderTest, cancellationToken);
			
			return FastestServerFromResultsGet(results);
		}
		#endregion


		#region Internal Methods

		/// <summary>
		/// Sorts by load, treating unknown load as 1, and keeps servers with load up to
		/// loadThreshold or unknown. It groups them by distance, nearest first, and interleaves the
		/// groups. A stable sort then puts known-load servers first before taking
		/// testServersMaxCount. Example with threshold 80, given A(30%,100 km), B(unknown,100 km),
		/// C(10%,50 km) and D(95%,50 km): D is dropped and the load order is B, C, A. The groups
		/// are 50 km [C] and 100 km [B,A], interleaved as C, B, A, and the final order is C, A, B.
		/// </summary>
		internal Server[] ServerSelectCriteria()
		{
			return Options.AllServers
			              .OrderBy(a => (a.LoadPercentage ?? 1))
			              .Where(t => t.LoadPercentage == null || t.LoadPercentage <= loadThreshold)
			              .GroupBy(a => a.DistanceInKm, a => a)
			              .OrderBy(grp => grp.Key)
			              .SelectSequentially()
			              .OrderByDescending(a => a.LoadPercentage != null)
			              .Take(testServersMaxCount)
			              .ToArray();
		}

		#endregion

		#endregion


	}
}
