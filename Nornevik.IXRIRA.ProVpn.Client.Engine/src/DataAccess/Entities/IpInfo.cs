/*
 * Holds geolocation and network details about the client's IP address, filled by data contract
 * deserialization into private read-only fields. Every serialized field is a required member under
 * its wire name, and the string getters substitute an empty string for null, while the numeric
 * getters return stored values unchanged.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Runtime.Serialization;
	using Util;

	/// <summary>
	/// Contains information about client's IP address.
	/// </summary>
	[DataContract]
	public class IpInfo
	{
		#region Serialized Members

		/// <summary>
		/// Wire names differ from field names, e.g. country_code3 fills _countryCode3Letter and IP
		/// fills _ipAddress; renaming a field keeps the mapping, but changing a Name breaks reading
		/// existing payloads.
		/// </summary>
		[DataMember(Name = "continent_code", IsRequired = true)]
		private readonly string _continentCode;
		[DataMember(Name = "country_code", IsRequired = true)]
		private readonly string _countryCode;
		[DataMember(Name = "country_code3", IsRequired = true)]
		private readonly string _countryCode3Letter;
		[DataMember(Name = "country_name", IsRequired = true)]
		private readonly string _countryName;
		[DataMember(Name = "region", IsRequired = true)]
		private readonly string _countryRegion;
		[DataMember(Name = "city", IsRequired = true)]
		private readonly string _city;
		[DataMember(Name = "postal_code", IsRequired = true)]
		private readonly string _postCode;
		/// <summary>
		/// Numeric members have no null fallback; their getters return whatever value
		/// deserialization stored.
		/// </summary>
		[DataMember(Name = "latitude", IsRequired = true)]
		private readonly double _latitude;
		[DataMember(Name = "longitude", IsRequired = true)]
		private readonly double _longitude;
		[DataMember(Name = "dma_code", IsRequired = true)]
		private readonly int _dmaCode;
		[DataMember(Name = "area_code", IsRequired = true)]
		private readonly int _areaCode;
		[DataMember(Name = "IP", IsRequired = true)]
		private readonly string _ipAddress;
		[DataMember(Name = "isp", IsRequired = true)]
		private readonly string _isp;
		[DataMember(Name = "org", IsRequired = true)]
		private readonly string _org;

		#endregion
		#region Not serialized members

		/// <summary>
		/// Not a data member, so deserialization does not set it; LocalIp reports an empty string
		/// while it stays null.
		/// </summary>
		private readonly string _localIp;

		#endregion

		public string ContinentCode
		{
			// Example: a payload whose continent_code is null yields ContinentCode "" rather than
			// null.
			get { return _continentCode ?? ""; }
		}

		public string CountryCode
		{
			get { return _countryCode ?? ""; }
		}

		public string CountryCode3Letter
		{
			get { return _countryCode3Letter ?? ""; }
		}

		public string CountryName
		{
			get { return _countryName ?? ""; }
		}

		public string CountryRegion
		{
			get { return _countryRegion ?? ""; }
		}

		public string City
		{
			get { return _city ?? ""; }
		}

		public string PostCode
		{
			get { return _postCode ?? ""; }
		}

		public double Latitude
		{
			get { return _latitude; }
		}

		public double Longitude
		{
			get { return _longitude; }
		}

		public int DmaCode
		{
			get { return _dmaCode; }
		}

		public int AreaCode
		{
			get { return _areaCode; }
		}

		public string IpAddress
		{
			get { return _ipAddress ?? ""; }
		}

		public string Isp
		{
			get { return _isp ?? ""; }
		}

		public string Org
		{
			get { return _org ?? ""; }
		}

		public string LocalIp
		{
			get { return _localIp ?? ""; }
		}
	}
}
