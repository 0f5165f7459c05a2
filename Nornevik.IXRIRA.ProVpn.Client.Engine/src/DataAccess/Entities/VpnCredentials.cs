/*
 * Holds the VPN username plus separate OpenVPN and PPTP passwords, deserialized into private
 * fields and returned as stored through read-only getters.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System.Runtime.Serialization;
	using JetBrains.Annotations;

	/// <summary>
	/// Contains credentials of VPN client user.
	/// </summary>
	[DataContract(Name = "userAccount")]
	public class VpnCredentials
	{
		/// <summary>
		/// The nested vpnCredentials member of UserAccount is read into this type, so these wire
		/// names must match that payload.
		/// </summary>
		[DataMember(Name = "username", IsRequired = true), PublicAPI]
		private string _username;
		[DataMember(Name = "openVpnPassword", IsRequired = true), PublicAPI]
		private string _openVpnPassword;
		[DataMember(Name = "pptpPassword", IsRequired = true), PublicAPI]
		private string _pptpPassword;

		[NotNull]
		public string Username
		{
			get { return _username; }
		}

		[NotNull]
		public string OpenVpnPassword
		{
			get { return _openVpnPassword; }
		}

		[NotNull]
		public string PptpPassword
		{
			get { return _pptpPassword; }
		}
	}
}
