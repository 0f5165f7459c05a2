/*
 * Carries one server's load report keyed by IP: total capacity, total load and separate OpenVPN
 * and PPTP load counts, all required in the payload.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Runtime.Serialization;
	using Util;

	/// <summary>
	/// Contains information about VPN server load and connection.
	/// </summary>
	[DataContract]
	public class ServerLoadInfo
	{
		#region Serialized Members

		/// <summary>
		/// Short wire names cap, load, ovpn and pptp map to descriptively named fields; only the IP
		/// getter substitutes an empty string for null.
		/// </summary>
		[DataMember(Name = "ip", IsRequired = true)]
		private readonly string _ipAddress;
		[DataMember(Name = "cap", IsRequired = true)]
		private readonly int _totalCapacity;
		[DataMember(Name = "load", IsRequired = true)]
		private readonly int _totalLoad;
		[DataMember(Name = "ovpn", IsRequired = true)]
		private readonly int _openVpnLoad;
		[DataMember(Name = "pptp", IsRequired = true)]
		private readonly int _pptpLoad;

		#endregion
		#region Not serialized members

		public string IpAddress
		{
			get { return _ipAddress ?? ""; }
		}

		public int TotalCapacity
		{
			get { return _totalCapacity; }
		}

		public int TotalLoad
		{
			get { return _totalLoad; }
		}

		public int OpenVpnLoad
		{
			get { return _openVpnLoad; }
		}

		public int PptpLoad
		{
			get { return _pptpLoad; }
		}
		#endregion
	}
}
