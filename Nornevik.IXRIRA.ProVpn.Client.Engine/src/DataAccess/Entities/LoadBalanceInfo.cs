/*
 * Wraps the list of per-server load entries read from the payload's required load member.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using JetBrains.Annotations;

	/// <summary>
	/// Provides communication between LoadBalance Service and VPN client.
	/// </summary>
	[DataContract]
	public class LoadBalanceInfo
	{
		#region Serialized Members

		[DataMember(Name = "load", IsRequired = true)]
		private IList<ServerLoadInfo> _serverLoad;

		#endregion
		#region Not serialized members

		[NotNull]
		public IList<ServerLoadInfo> ServerLoad
		{
			// Returns the stored list itself, so callers such as DataService copy it with ToArray
			// before caching.
			get { return _serverLoad; }
		}

		#endregion

		public LoadBalanceInfo([NotNull] IList<ServerLoadInfo> serverLoad)
		{
			_serverLoad = serverLoad;
		}
	}
}
