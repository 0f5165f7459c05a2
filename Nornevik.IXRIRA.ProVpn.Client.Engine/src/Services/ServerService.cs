/*
 * Forwards server selection, the server lists and the server events from the server manager to
 * callers of the server service. Every property reads or writes the manager's value at the moment
 * of access, so nothing is cached here. Event accessors hand each add and remove straight to the
 * matching manager event, so handlers are stored and raised by the manager. The only logic of its
 * own is the null checks in the constructor and in ServerGet.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using System;
using System.Collections.ObjectModel;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class ServerService : IServerService
    {
        private readonly IServerManager _serverManager = null;

        public ServerService(IServerManager serverManager)
        {
            if (serverManager == null)
            {
                throw new ArgumentNullException("serverManager");
            }

            _serverManager = serverManager;
        }

        public String ServerSelectedId
        {
            get { return _serverManager.ServerSelectedId; }
            // Writing the selected id goes straight to the manager; any validation or change
            // notification for it happens there, not here.
            set { _serverManager.ServerSelectedId = value; }
        }

        public ServerAggregationInfo ServerPreferredInfo
        {
            get { return _serverManager.ServerPreferredInfo; }
        }

        public ReadOnlyCollection<ServerAggregate> ServerCountries
        {
            get { return _serverManager.ServerCountries; }
        }

        public ReadOnlyCollection<ServerAggregate> ServerCities
        {
            get { return _serverManager.ServerCities; }
        }

        public ReadOnlyCollection<ServerAggregate> ServerLocations
        {
            get { return _serverManager.ServerLocations; }
        }

        public ReadOnlyCollection<ServerAggregate> ServerAll
        {
            get { return _serverManager.ServerAll; }
        }

        public ObservableCollection<String> ServerFavouritesServerIds
        {
            get { return _serverManager.ServerFavouritesServerIds; }
        }

        public ServerAggregate ServerGet(String id)
        {
            // A null id is rejected before it reaches the manager, so the manager's lookup never
            // receives null through this path.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            return _serverManager.ServerGet(id);
        }

        public event EventHandler ServersChanged
        {
            // Subscribing here adds the handler to the manager's own event, and removing through
            // this service removes it from the manager as well.
            add { _serverManager.ServersChanged += value; }
            remove { _serverManager.ServersChanged -= value; }
        }

        public event EventHandler ServersLoadChanged
        {
            add { _serverManager.ServersLoadChanged += value; }
            remove { _serverManager.ServersLoadChanged -= value; }
        }

        public event EventHandler ServersDistanceChanged
        {
            add { _serverManager.ServersDistanceChanged += value; }
            remove { _serverManager.ServersDistanceChanged -= value; }
        }

        public event EventHandler ServerSelectedChanged
        {
            add { _serverManager.ServerSelectedChanged += value; }
            remove { _serverManager.ServerSelectedChanged -= value; }
        }

        public event EventHandler ServerPreferredInfoChanged
        {
            add { _serverManager.ServerPreferredInfoChanged += value; }
            remove { _serverManager.ServerPreferredInfoChanged -= value; }
        }
    }
}
