/*
 * Filters domain entries by application state through two extension methods, each keeping the
 * entries tagged with its own state or with Any.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	using System.Collections.Generic;
	using System.Linq;
	using Nornevik.Util;

	public static class DataAccessDomainExtensions
	{
		/// <summary>
		/// Any selects the domain in either state.
		/// </summary>
		public static IEnumerable<DataAccessDomain> Connected(this IEnumerable<DataAccessDomain> items)
		{
			// The argument check runs as soon as the method is called, but Where defers the
			// filtering until the result is enumerated.
			Validator.AssertNotNull(items, nameof(items));
			return items.Where(item => item.AppState == AppState.Any || item.AppState == AppState.Connected);
		}

		public static IEnumerable<DataAccessDomain> Disconnected(this IEnumerable<DataAccessDomain> items)
		{
			Validator.AssertNotNull(items, nameof(items));
			return items.Where(item => item.AppState == AppState.Any || item.AppState == AppState.Disconnected);
		}
	}
}
