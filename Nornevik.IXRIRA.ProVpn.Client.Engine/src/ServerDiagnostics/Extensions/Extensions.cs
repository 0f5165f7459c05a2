/*
 * Provides a round-robin merge of server groups.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions
{
	internal static class Extensions
	{
		/// <summary>
		/// Each pass takes the element at index count from every group in order, and the loop stops
		/// after a pass yields nothing. For example, groups [A1,A2] and [B1] yield A1, B1, A2. The
		/// groups are re-enumerated on every pass.
		/// </summary>
		public static IEnumerable<Server> SelectSequentially(this IEnumerable<IEnumerable<Server>> groups)
		{
			bool repeat = true;
			int count = 0;
			while (repeat)
			{
				repeat = false;
				foreach (var group in groups)
				{
					var server = group.Skip(count).FirstOrDefault();
					if (server != null)
					{
						repeat = true;
						yield return server;
					}
				}
				count++;
			}
		}
	}
}
