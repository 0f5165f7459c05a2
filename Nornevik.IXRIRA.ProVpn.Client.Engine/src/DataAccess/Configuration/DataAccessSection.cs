/*
 * Configuration section whose single required dataAccessDomains element holds the db, ip and sc
 * domain collections.
 */
using System.Configuration;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	public class DataAccessSection : ConfigurationSection
	{
		[ConfigurationProperty("dataAccessDomains", IsRequired = true)]
		public DataAccessDomains DataAccessDomains
		{
			get { return (DataAccessDomains)this["dataAccessDomains"]; }
			set { this["dataAccessDomains"] = value; }
		}
	}
}
