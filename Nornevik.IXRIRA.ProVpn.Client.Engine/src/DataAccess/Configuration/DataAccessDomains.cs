/*
 * Groups three required collections of domain entries, read from child elements named db, ip and
 * sc, each using add, clear and remove as its item tags.
 */
using System.Configuration;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
	public class DataAccessDomains : ConfigurationElement
	{
		[ConfigurationProperty("db", IsRequired = true)]
		[ConfigurationCollection(typeof(DataAccessDomain), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
		public ConfigurationElementCollection<DataAccessDomain> DB
		{
			// The getter casts the stored property value; the three properties differ only in key,
			// so a new group needs its own key in both attributes and in the indexer.
			get { return (ConfigurationElementCollection<DataAccessDomain>)this["db"]; }
		}

		[ConfigurationProperty("ip", IsRequired = true)]
		[ConfigurationCollection(typeof(DataAccessDomain), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
		public ConfigurationElementCollection<DataAccessDomain> IP
		{
			get { return (ConfigurationElementCollection<DataAccessDomain>)this["ip"]; }
		}

		[ConfigurationProperty("sc", IsRequired = true)]
		[ConfigurationCollection(typeof(DataAccessDomain), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
		public ConfigurationElementCollection<DataAccessDomain> SC
		{
			get { return (ConfigurationElementCollection<DataAccessDomain>)this["sc"]; }
		}
	}
}
