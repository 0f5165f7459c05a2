/*
 * Holds a deserialized user account: username, nested VPN credentials, email, plan name, expiry
 * time and a time-until-expiry count, all required members exposed through read-only getters.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System;
	using System.Runtime.Serialization;
	using JetBrains.Annotations;

	/// <summary>
	/// Contains user related information.
	/// </summary>
	[DataContract(Name = "userAccount")]
	public class UserAccount
	{
		[DataMember(Name = "username", IsRequired = true), PublicAPI]
		private string _username;
		[DataMember(Name = "vpnCredentials", IsRequired = true), PublicAPI]
		private VpnCredentials _vpnCredentials;
		[DataMember(Name = "email", IsRequired = true), PublicAPI]
		private string _email;
		[DataMember(Name = "plan", IsRequired = true), PublicAPI]
		private string _planName;
		[DataMember(Name = "expires", IsRequired = true), PublicAPI]
		private DateTime _expires;
		/// <summary>
		/// Stored as a long and returned unchanged through TimeUntilExpiry; nothing here converts
		/// it or relates it to Expires.
		/// </summary>
		[DataMember(Name = "timeUntilExpiry", IsRequired = true), PublicAPI]
		private long _timeUnitlExpiry;

		[NotNull]
		public string Username
		{
			// String getters return fields as stored, with no empty-string fallback, unlike the
			// server entities.
			get { return _username; }
		}

		[NotNull]
		public VpnCredentials VpnCredentials
		{
			get { return _vpnCredentials; }
		}

		[NotNull]
		public string Email
		{
			get { return _email; }
		}

		[NotNull]
		public string PlanName
		{
			get { return _planName; }
		}

		public DateTime Expires
		{
			get { return _expires; }
		}

		public long TimeUntilExpiry
		{
			get { return _timeUnitlExpiry; }
		}
	}
}
