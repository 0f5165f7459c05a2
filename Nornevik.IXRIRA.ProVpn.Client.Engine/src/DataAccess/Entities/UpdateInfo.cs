/*
 * Describes an available client update: version string, download URL and changelog URL, each a
 * required member with public setters.
 */
using System.Runtime.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	/// <summary>
	/// Contains information about VPN client updates.
	/// </summary>
	[DataContract]
	public class UpdateInfo
	{
		[DataMember(Name = "ver", IsRequired = true)]
		public string Version { get; set; }
		[DataMember(Name = "url", IsRequired = true)]
		public string DownloadUrl { get; set; }
		[DataMember(Name = "changelog", IsRequired = true)]
		public string ChangelogUrl { get; set; }
	}
}
