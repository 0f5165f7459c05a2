/*
 * Keeps the VPN client's server list and derived views. The list is loaded from the data service,
 * grouped into country, city, location and per-server aggregates, and kept up to date as load
 * figures, client location and static data change. Initialize subscribes to the IP-info and
 * static-data events and then runs ServerDataGet. ServerDataGet builds Server objects with
 * distances from the client's coordinates, groups them, rebuilds the Id lookup dictionaries,
 * applies loads, and picks a default selection. Callers are notified through the change events;
 * the selected Id and the favourites are persisted through the settings provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;
using Nornevik.Util.ExceptionHandling;
using Nornevik.Util.Geo;
using ServerInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities.ServerInfo;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class ServerManager : IServerManager
    {
        private readonly IDataService _dataService;
        private readonly IIpInfoProvider _ipInfoProvider;
        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// Load snapshot most recently applied by ServerLoadInfoUpdate;
        /// ServerLoadInfoUpdateIfNeededAsync compares a fresh fetch against it by reference.
        /// </summary>
        private IEnumerable<ServerLoadInfo> _previousServerLoadInfos;

        /// <summary>
        /// These four stay null until the first successful ServerDataGet, because their setters
        /// reject null and empty values.
        /// </summary>
        private ReadOnlyCollection<ServerAggregate> _serverCountries;
        private ReadOnlyCollection<ServerAggregate> _serverCities;
        private ReadOnlyCollection<ServerAggregate> _serverLocations;
        private ReadOnlyCollection<ServerAggregate> _serverAll;

        public string ServerSelectedId
        {
            get { return _settingsProvider.ServerSelectedId; }
            // Writes to settings and raises ServerSelectedChanged only when the value actually
            // differs, so assigning the current Id is a no-op.
            set
            {
                // ReSharper disable once PossibleNullReferenceException
                if (_settingsProvider.ServerSelectedId != value)
                {
                    _settingsProvider.ServerSelectedId = value;
                    OnServerSelectedChanged(EventArgs.Empty);
                }
            }
        }

        public ServerAggregationInfo ServerPreferredInfo { get; private set; }

        public Server ServerPreferred { get; private set; }

        SelectionMode IServerManager.SelectionMode { get; set; }

        /// <summary>
        /// The group collections below are replaced as a whole on each reload, and their setters
        /// throw on null or empty input. A reload in which no server has a city therefore fails
        /// when ServerCities is assigned.
        /// </summary>
        public ReadOnlyCollection<ServerAggregate> ServerCountries
        {
            get { return _serverCountries; }
            private set
            {
                if (value == null)
                {
                    throw Error.ArgumentNull("ServerCountries");
                }
                if (!value.Any())
                {
                    throw Error.Argument("ServerCountries property cannot be set to empty collection.");
                }
                _serverCountries = value;
            }
        }

        public ReadOnlyCollection<ServerAggregate> ServerCities
        {
            get { return _serverCities; }
            private set
            {
                if (value == null)
                {
                    throw Error.ArgumentNull("ServerCities");
                }
                if (!value.Any())
                {
                    throw Error.Argument("ServerCities property cannot be set to empty collection.");
                }
                _serverCities = value;
            }
        }

        public ReadOnlyCollection<ServerAggregate> ServerLocations
        {
            get { return _serverLocations; }
            private set
            {
                if (value == null)
                {
                    throw Error.ArgumentNull("ServerLocations property cannot be set to NULL.");
                }
                if (!value.Any())
                {
                    throw Error.Argument("ServerLocations property cannot be set to empty collection.");
                }
                _serverLocations = value;
            }
        }

        public ReadOnlyCollection<ServerAggregate> ServerAll
        {
            get { return _serverAll; }
            private set
            {
                if (value == null)
                {
                    throw Error.ArgumentNull("ServerAll property cannot be set to NULL.");
                }
                if (!value.Any())
                {
                    throw Error.Argument("ServerAll property cannot be set to empty collection.");
                }
                _serverAll = value;
            }
        }

        public ReadOnlyCollection<Server> Servers
        {
            get { return _servers; }
            set
            {
                if (value == null)
                {
                    throw Error.ArgumentNull("Servers property cannot be set to NULL.");
                }
                if (!value.Any())
                {
                    throw Error.Argument("Servers property cannot be set to empty collection.");
                }
                // A rejected empty list never replaces the current one, so after the first load
                // Servers always holds at least one server.
                if (_servers != value)
                {
                    _servers = value;
                }
            }
        }

        /// <summary>
        /// Occurs when list of servers is changed.
        /// </summary>
        public event EventHandler ServersChanged;

        private void OnServersChanged(EventArgs args)
        {
            if (ServersChanged != null)
            {
                ServersChanged(this, args);
            }
        }

        /// <summary>
        /// Occurs when a load of one or more servers is changed.
        /// </summary>
        public event EventHandler ServersLoadChanged;

        private void OnServerLoadsChanged(EventArgs args)
        {
            if (ServersLoadChanged != null)
            {
                ServersLoadChanged(this, args);
            }
        }


        /// <summary>
        /// Occurs when the distan from current server to the VPN client has changed
        /// </summary>
        public event EventHandler ServersDistanceChanged;

        private void OnServersDistanceChanged(EventArgs args)
        {
            if (ServersDistanceChanged != null)
            {
                ServersDistanceChanged(this, args);
            }
        }

        public event EventHandler ServerSelectedChanged;

        private void OnServerSelectedChanged(EventArgs args)
        {
            if (ServerSelectedChanged != null)
            {
                ServerSelectedChanged(this, args);
            }
        }

        public event EventHandler ServerPreferredInfoChanged;

        private void OnServerPreferredInfoChanged(EventArgs args)
        {
            if (ServerPreferredInfoChanged != null)
            {
                ServerPreferredInfoChanged(this, args);
            }
        }

        /// <summary>
        /// Holds the the most up to date list of server aggregates, for quick look up when retrieving server by id.
        /// </summary>
        private readonly Dictionary<string, ServerAggregate> _serverAggregateDictionary = new Dictionary<string, ServerAggregate>();

        private readonly Dictionary<string, ServerAggregationInfo> _serverAggregationInfoDictionary = new Dictionary<string, ServerAggregationInfo>();

        /// <summary>
        /// Gets list of favourite server IDs.
        /// </summary>
        public ObservableCollection<string> ServerFavouritesServerIds { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Starts as an empty collection so Servers and ServersDistanceUpdate can be used before
        /// Initialize; the public setter cannot restore this empty state.
        /// </summary>
        private ReadOnlyCollection<Server> _servers = new Server[0].ToReadOnly();

        public ServerManager(IDataService dataService, IIpInfoProvider ipInfoProvider, ISettingsProvider settingsProvider)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }
            if (ipInfoProvider == null)
            {
                throw new ArgumentNullException("ipInfoProvider");
            }
            if (settingsProvider == null)
            {
                throw new ArgumentNullException("settingsProvider");
            }

            _dataService = dataService;
            _ipInfoProvider = ipInfoProvider;
            _settingsProvider = settingsProvider;

            // Copies the persisted favourites into a new collection, so edits reach settings only
            // through the CollectionChanged handler below.
            ServerFavouritesServerIds = ServerFavoritesGet();

            // Since ServerFavouriteServerIds can be updated via data binding we need to subscribe to
            // event handler and make sure it is persisted to settings storage.
            ServerFavouritesServerIds.CollectionChanged += ServerFavourites_CollectionChanged;
        }

        /// <summary>
        /// Subscribes before loading so IP or static-data changes during the fetch are not missed.
        /// ServerDataGet throws if the provider has no IP info yet, so the caller must ensure IP
        /// info is available first.
        /// </summary>
        public async Task Initialize(CancellationToken token)
        {
            _ipInfoProvider.IpInfoChanged += IpInfoProviderOriginalIpInfoChanged;
            _dataService.StaticDataUpdated += DataService_StaticDataUpdateChange;

            await ServerDataGet(token);
        }

        /// <summary>
        /// Returns server for the specified server ID or throws an exception if no such server is found.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public ServerAggregate ServerGet(string id)
        {
            if (id == null) throw new ArgumentNullException("id");
            if (!_serverAggregateDictionary.ContainsKey(id))
            {
                throw new InvalidOperationException(string.Format("Server with ID={0} does not exist.", id));
            }
            return _serverAggregateDictionary[id];
        }

        public async Task ServerLoadInfoUpdateIfNeededAsync(CancellationToken cancellationToken)
        {
            // Check if there was a change in previous load information and current load information. If so, update each server info.
            var loadInfos = await _dataService.ServerLoadInfosGet(cancellationToken);

            // This is a reference comparison, so the loads are reapplied whenever the data service
            // returns a different collection instance, even if its contents match.
            if (loadInfos != _previousServerLoadInfos)
            {
                ServerLoadInfoUpdate(Servers, loadInfos);
            }
        }

        /// <summary>
        /// Returns recent selected or favourited servers from settings' provider.
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<string> ServerFavoritesGet()
        {
            return _settingsProvider.ServerFavoritesServerIds == null
                ?
                    new ObservableCollection<string>()
                :
                    new ObservableCollection<string>(_settingsProvider.ServerFavoritesServerIds);
        }

        /// <summary>
        /// Update the distance from the VPN client to the Server in the ServerList.
        /// </summary>
        /// <param name="ipInfo"></param>
        private void ServersDistanceUpdate(IpInfo ipInfo)
        {
            var clientGeoCoordinates = ipInfo.ExtractGeoCoordinates();
            // Before the first load Servers is empty, so nothing is updated but
            // ServersDistanceChanged is still raised.
            foreach (Server server in Servers)
            {
                server.DistanceUpdate(clientGeoCoordinates);
            }

            OnServersDistanceChanged(EventArgs.Empty);
        }

        private void IpInfoProviderOriginalIpInfoChanged(object sender, EventArgs e)
        {
            // Runs as an event handler, so failures go to ExceptionService instead of propagating
            // to the IP info provider. A null IpInfo leaves the existing distances unchanged.
            try
            {
                IpInfo ipInfo = _ipInfoProvider.IpInfo;
                if (ipInfo == null)
                {
                    return;
                }

                ServersDistanceUpdate(ipInfo);
            }
            catch (Exception ex)
            {
                ExceptionService.Handle(ex);
            }
        }

        /// <summary>
        /// Being async void, any exception here would escape to the synchronization context, so the
        /// reload is wrapped in try/catch. Without IP info a reload would throw in ServerDataGet,
        /// so a diagnostic code is logged instead and the old list stays.
        /// </summary>
        private async void DataService_StaticDataUpdateChange(object sender, EventArgs e)
        {
            if (_ipInfoProvider.IpInfo != null)
            {
                try
                {
                    await ServerDataGet(CancellationToken.None);
                }
                catch (Exception ex)
                {
                    ExceptionService.Handle(ex);
                }
            }
            else
            {
                MessageService.Log("ENG.DIAG.100007");
            }
        }


        /// <summary>
        /// Gets a list of available servers from IXRIRA.PRO service.
        /// </summary>
        /// <returns></returns>
        private async Task ServerDataGet(CancellationToken token)
        {
            if (_ipInfoProvider.IpInfo == null)
            {
                throw new InvalidOperationException("Cannot initialize list of servers because IP info from IP info provider is NULL.");
            }

            // Both fetches complete before any state is touched, so a failed or empty fetch leaves
            // the previous Servers and groups in place.
            var serverInfo = await _dataService.ServersInfoGet(token);
            ServerLoadInfo[] serverLoadInfos = await _dataService.ServerLoadInfosGet(token);

            // Construct server ISP IP-server mapping cache and populate ServerCountries, ServerCities and ServerLocations.
            if (serverInfo.IsNullOrEmpty())
            {
                throw new InvalidOperationException("Cannot initialize list of servers because there is no server info data loaded.");
            }

            GeoCoordinates clientHostGeoCoordinates = _ipInfoProvider.IpInfo.ExtractGeoCoordinates();
            // Each Server gets its distance from the client's current coordinates at construction,
            // so distances are valid before any IpInfoChanged event.
            Servers = serverInfo.Select(x => Server.FromData(x, clientHostGeoCoordinates)).ToReadOnly();

            // Grouping must precede ServerSelectedInitialize and ServerPreferredSet, which read
            // the dictionaries filled here.
            GroupServers(Servers);

            ServerLoadInfoUpdate(Servers, serverLoadInfos);

            // Raised only after grouping and loads are applied, so handlers see consistent groups
            // and load figures.
            OnServersChanged(EventArgs.Empty);

            // Initializing Selected Server ID

            ServerSelectedInitialize();
        }


        /// <summary>
        /// Initialized selected server if:
        /// 1) It is not initialized yet, or
        /// 2) It is not part of existing servers group
        /// </summary>
        private void ServerSelectedInitialize()
        {
            // ReSharper disable once PossibleNullReferenceException
            if (ServerSelectedId == null || !_serverAggregateDictionary.ContainsKey(ServerSelectedId))
            {
                ServerAggregate defaultServerSelected = ServerSelectedDefaultGet();
                ServerSelectedId = defaultServerSelected.Id;
            }
        }

        /// <summary>
        /// Returns the city from the servers list that is closest to the client user.
        /// </summary>
        /// <returns></returns>
        private ServerAggregate ServerSelectedDefaultGet()
        {
            // Each city is ranked by its nearest server. Example: city A with servers at 120 km
            // and 800 km scores 120; city B with one server at 300 km scores 300; A is chosen.
            // Groups from GroupBy are never empty, so Min does not throw.
            return ServerCities.FirstWithMinValue(x => x.Servers.Min(y => y.DistanceInKm));
        }

        private void GroupServers(IEnumerable<Server> servers)
        {
            // Every server lands in exactly one country group. Servers with a null or empty City
            // are excluded from the city groups only.
            ServerCountries = ServerGroupsGet(servers, ServerCountryKeySelector);
            ServerCities = ServerGroupsGet(servers.Where(server => !string.IsNullOrEmpty(server.City)), ServerCityKeySelector);
            ServerLocations = ServerGroupsGet(servers, ServerLocationKeySelector);
            ServerAll = ServerGroupsGet(servers, ServerAllKeySelector);

            // Must run after the four group properties are set, because both populate methods read
            // ServerCountries and ServerCities.
            ServerAggregateDictionaryPopulate();
            ServerAggregationInfoDictionaryPopulate();
        }

        private void ServerAggregateDictionaryPopulate()
        {
            // Country and city aggregates share one Id space; if any two aggregates across both
            // lists have the same Id, the reload throws midway with the dictionary partly filled.
            var serverAggregates = ServerCountries.Concat(ServerCities);

            _serverAggregateDictionary.Clear();
            foreach (ServerAggregate aggregate in serverAggregates)
            {
                if (_serverAggregateDictionary.ContainsKey(aggregate.Id))
                {
                    throw new InvalidOperationException(string.Format("Server with ID={0} already exists.", aggregate.Id));
                }
                _serverAggregateDictionary.Add(aggregate.Id, aggregate);
            }
        }

        /// <summary>
        /// Maps each server Id to its country and city aggregate. Every server is in a country
        /// group, so country is always found, while city stays null for servers without a city.
        /// </summary>
        private void ServerAggregationInfoDictionaryPopulate()
        {
            _serverAggregationInfoDictionary.Clear();
            Dictionary<string, ServerAggregate> countryMap = ServerToAggregateMap(ServerCountries);
            Dictionary<string, ServerAggregate> cityMap = ServerToAggregateMap(ServerCities);
            foreach (var key in countryMap.Keys.Concat(cityMap.Keys).Distinct())
            {
                ServerAggregate country;
                countryMap.TryGetValue(key, out country);
                ServerAggregate city;
                cityMap.TryGetValue(key, out city);
                var info = new ServerAggregationInfo(country, city);
                _serverAggregationInfoDictionary.Add(key, info);
            }
        }

        private Dictionary<string, ServerAggregate> ServerToAggregateMap(IReadOnlyCollection<ServerAggregate> aggregates)
        {
            var map = new Dictionary<string, ServerAggregate>();
            foreach (ServerAggregate aggregate in aggregates)
            {
                foreach (Server server in aggregate.Servers)
                {
                    // Add throws on a repeated server Id, so two servers sharing an Id make the
                    // reload fail.
                    map.Add(server.Id, aggregate);
                }
            }
            return map;
        }

        /// <summary>
        /// Only null parts are skipped; an empty State still adds a separator. Example: Country
        /// "Germany", State null gives "Germany".
        /// </summary>
        private static string ServerCountryKeySelector(Server server)
        {
            return string.Join(", ",
                new[] { server.Country, server.State }.Where(value => value != null));
        }

        /// <summary>
        /// Example: Country "Germany", State null, City "Berlin" gives "Germany, Berlin"; a State
        /// of "" would give "Germany, , Berlin".
        /// </summary>
        private static string ServerCityKeySelector(Server server)
        {
            return string.Join(", ",
                new[] { server.Country, server.State, server.City }.Where(value => value != null));
        }

        private static string ServerLocationKeySelector(Server server)
        {
            var result = new StringBuilder();

            result.Append(string.Join(", ",
                new[] {server.Country, server.State, server.City}.Where(value => value != null)));

            // Example: the Berlin server with LocationId "3" gives "Germany, Berlin (LOC3)";
            // without a LocationId it merges with the city key.
            if (!string.IsNullOrEmpty(server.LocationId))
            {
                result.Append(string.Format(" (LOC{0})",  server.LocationId));
            }

            return result.ToString();
        }

        private static string ServerAllKeySelector(Server server)
        {
            var result = new StringBuilder();

            result.Append(string.Join(", ",
                new[] { server.Country, server.State, server.City }.Where(value => value != null)));

            // Both Ids are needed for the suffix. Example: LocationId "3" and LocationServerId "2"
            // give "Germany, Berlin (LOC3 S2)"; with either one missing, the key falls back to the
            // plain city text.
            if (!string.IsNullOrEmpty(server.LocationId) && !string.IsNullOrEmpty(server.LocationServerId))
            {
                result.Append(string.Format(" (LOC{0} S{1})", server.LocationId, server.LocationServerId));
            }

            return result.ToString();
        }

        private ReadOnlyCollection<ServerAggregate> ServerGroupsGet(IEnumerable<Server> servers, Func<Server, string> keySelector)
        {
            // Servers with equal keys form one aggregate, whose Id and name come from the key and
            // its member servers.
            return servers.GroupBy(keySelector).Select(group => new ServerAggregate(group.Key, group)).ToReadOnly();
        }

        private void ServerLoadInfoUpdate(IEnumerable<Server> servers, IEnumerable<ServerLoadInfo> serverLoadInfos)
        {
            // Recorded before applying, so even if an exception is thrown below, this snapshot is
            // not reapplied by the next ServerLoadInfoUpdateIfNeededAsync call that returns the
            // same instance.
            _previousServerLoadInfos = serverLoadInfos;
            var updated = false;
            // Serialize serverLoadInfos into a lookup for easy access when enumerating servers
            var lookup = serverLoadInfos.ToDictionary(x => x.IpAddress);
            foreach (Server server in servers)
            {
                ServerLoadInfo loadInfo;
                // Servers with no load entry have their load cleared rather than keeping stale
                // figures.
                if (lookup.TryGetValue(server.IpAddress, out loadInfo))
                {
                    // The return values are OR'ed, so one changed server is enough to raise a
                    // single ServersLoadChanged after the loop.
                    updated |= server.LoadSet(loadInfo.TotalCapacity, loadInfo.TotalLoad);
                }
                else
                {
                    updated |= server.LoadClear();
                }
            }

            if (updated)
            {
                OnServerLoadsChanged(EventArgs.Empty);
            }
        }

        private void ServerFavourites_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Any add, remove or move rewrites the whole list to settings. Failures are
                // handled here so a data-bound edit does not throw into the UI.
                _settingsProvider.ServerFavoritesServerIds = ServerFavouritesServerIds.ToArray();
            }
            catch (Exception ex)
            {
                ExceptionService.Handle(ex);
            }
        }

		public void ServerPreferredSet(Server server)
		{
			if (server == null)
			{
                throw Error.ArgumentNull(string.Format("{0} must not be null", "server"));
			}

		    // Re-setting the same instance is a no-op and raises no event.
		    if (ServerPreferred != server)
		    {
		        ServerAggregationInfo info;
                // Only servers from the current list are accepted; a Server from before a reload
                // whose Id no longer exists throws here.
                if (!_serverAggregationInfoDictionary.TryGetValue(server.Id, out info))
                {
                    throw Error.InvalidOperation(string.Format("Server with ID '{0}' cannot be found", server.Id));
                }
			    // Both properties are assigned before the event, so handlers see a matching pair.
			    ServerPreferred = server;
                ServerPreferredInfo = info;
                OnServerPreferredInfoChanged(EventArgs.Empty);
		    }
		}
    }
}
