/*
 * Base contract for the static payload: configuration text, plan names, server list and server
 * load list, with the update info supplied by platform-specific subclasses.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using JetBrains.Annotations;
	using Util;

	/// <summary>
	/// Provides static data.
	/// </summary>
	[DataContract]
	public class StaticData
	{
		#region Serialized Members

		[NotNull, DataMember(Name = "config", IsRequired = true)]
		private readonly string _config;
		[DataMember(Name = "plans", IsRequired = true)]
		private readonly IList<string> _plans;
		[DataMember(Name = "servers", IsRequired = true)]
		private readonly IList<ServerInfo> _servers;
		[DataMember(Name = "load", IsRequired = true)]
		private readonly IList<ServerLoadInfo> _serverLoadInfos;
		#endregion
		#region Not serialized members

		/// <summary>
		/// Not a data member and get-only, so the base returns null; subclasses override it with
		/// their own serialized version member.
		/// </summary>
		public virtual UpdateInfo UpdateInfo { get; }
		[NotNull]
		public string Config
		{
			get { return _config ?? ""; }
		}

		public IList<string> Plans
		{
			// Lists are returned as deserialized and may be null; DataService substitutes empty
			// arrays.
			get { return _plans; }
		}

		[NotNull]
		public IList<ServerInfo> Servers
		{
			get { return _servers; }
		}

		[NotNull]
		public IList<ServerLoadInfo> ServerLoadInfos
		{
			get { return _serverLoadInfos; }
		}

		#endregion
	}
}
