/*
 * Describes one VPN server as deserialized from a data contract: address, country, location,
 * capacity, supported protocols and their ports. All serialized fields are required private
 * read-only members, and the string getters return an empty string for null, while booleans and
 * numbers pass through unchanged.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Runtime.Serialization;
	using Util;

	/// <summary>
	/// Contains information about VPN server address, protocols and ports supported by server.
	/// </summary>
	[DataContract]
	public class ServerInfo
	{
		#region Serialized Members

		[DataMember(Name = "capacity", IsRequired = true)]
		private readonly int _capacity;
		[DataMember(Name = "cc", IsRequired = true)]
		private readonly string _countryCode;
		/// <summary>
		/// Wire name excluded_from_random maps to ExcludedFromRandom; the flag is stored and
		/// exposed without interpretation here.
		/// </summary>
		[DataMember(Name = "excluded_from_random", IsRequired = true)]
		private readonly bool _excludedFromRandom;
		[DataMember(Name = "ip", IsRequired = true)]
		private readonly string _ipAddress;
		[DataMember(Name = "l2tp", IsRequired = true)]
		private readonly bool _l2tp;
		[DataMember(Name = "lat", IsRequired = true)]
		private readonly double _latitude;
		[DataMember(Name = "lon", IsRequired = true)]
		private readonly double _longitude;
		[DataMember(Name = "name", IsRequired = true)]
		private readonly string _name;
		/// <summary>
		/// The openvpn_tcp and openvpn_udp flags back SupportTcp and SupportUdp, while tcp_port and
		/// udp_port give the matching port numbers.
		/// </summary>
		[DataMember(Name = "openvpn_tcp", IsRequired = true)]
		private readonly bool _supportTcp;
		[DataMember(Name = "openvpn_udp", IsRequired = true)]
		private readonly bool _supportUdp;
		[DataMember(Name = "pptp", IsRequired = true)]
		private readonly bool _pptp;
		[DataMember(Name = "tcp_port", IsRequired = true)]
		private readonly int _tcpPort;
		[DataMember(Name = "udp_port", IsRequired = true)]
		private readonly int _udpPort;
		/// <summary>
		/// The hmc_cens flag is exposed as HmcCens with no further handling in this type.
		/// </summary>
		[DataMember(Name = "hmc_cens", IsRequired = true)]
		private readonly bool _hmcCens;

		#endregion
		#region Not serialized members

		public int Capacity
		{
			get { return _capacity; }
		}

		public string CountryCode
		{
			// Example: a null cc value makes CountryCode return "", so callers can compare without
			// a null check.
			get { return _countryCode ?? ""; }
		}

		public bool ExcludedFromRandom
		{
			get { return _excludedFromRandom; }
		}

		public string IpAddress
		{
			get { return _ipAddress ?? ""; }
		}

		public bool L2tp
		{
			get { return _l2tp; }
		}

		public double Latitude
		{
			get { return _latitude; }
		}

		public double Longitude
		{
			get { return _longitude; }
		}

		public string Name
		{
			get { return _name ?? ""; }
		}

		public bool SupportTcp
		{
			get { return _supportTcp; }
		}

		public bool SupportUdp
		{
			get { return _supportUdp; }
		}

		public bool Pptp
		{
			get { return _pptp; }
		}

		public int TcpPort
		{
			get { return _tcpPort; }
		}

		public int UdpPort
		{
			get { return _udpPort; }
		}

		public bool HmcCens
		{
			get { return _hmcCens; }
		}
		#endregion
	}
}
