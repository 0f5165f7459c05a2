using System.ComponentModel;
using System.Configuration;
using System.Linq;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Reads the domains from the "dataAccess" section of the process's configuration: "db" serves
    /// authentication and account notifications, "ip" the IP info and "sc" the static data. Only
    /// the entries for the current connection state are returned, in configuration order.
    /// </summary>
    internal class DomainProvider : IDomainProvider
    {
        private const string SectionName = "dataAccess";

        private readonly IConnectionStatusProvider _connectionStatusProvider;

        public DomainProvider(IConnectionStatusProvider connectionStatusProvider)
        {
            if (connectionStatusProvider == null)
                throw Error.ArgumentNull(nameof(connectionStatusProvider));

            _connectionStatusProvider = connectionStatusProvider;
        }

        public string[] DomainsGet(DomainCategory category)
        {
            var domains = ((DataAccessSection)ConfigurationManager.GetSection(SectionName)).DataAccessDomains;

            ConfigurationElementCollection<DataAccessDomain> items;
            switch (category)
            {
                case DomainCategory.Authentication:
                case DomainCategory.AccountNotification:
                    items = domains.DB;
                    break;
                case DomainCategory.Ip:
                    items = domains.IP;
                    break;
                case DomainCategory.StaticData:
                    items = domains.SC;
                    break;
                default:
                    throw new InvalidEnumArgumentException(nameof(category));
            }

            var itemsForState = _connectionStatusProvider.IsConnected ? items.Connected() : items.Disconnected();
            return itemsForState.Select(item => item.Domain).ToArray();
        }
    }
}
