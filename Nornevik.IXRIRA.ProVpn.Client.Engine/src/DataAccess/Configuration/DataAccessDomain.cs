/*
 * Maps one configuration element with a required domain string and a required appState value, both
 * stored in the element's property bag.
 */
using System.Configuration;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	public class DataAccessDomain : ConfigurationElement
	{
		[ConfigurationProperty("domain", IsRequired = true)]
		public string Domain
		{
			get { return (string)this["domain"]; }
			set { this["domain"] = value; }
		}

		[ConfigurationProperty("appState", IsRequired = true)]
		public AppState AppState
		{
			get { return (AppState)this["appState"]; }
			set { this["appState"] = value; }
		}
	}
}
