using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using System.Collections.ObjectModel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Server Manager
    /// </summary>
    internal interface IServerManager
    {
        /// <summary>
        /// Gets or sets the selected server Id
        /// </summary>
        string ServerSelectedId { get; set; }

        /// <summary>
        /// Gets the preferred server
        /// </summary>
        Server ServerPreferred { get; }

        /// <summary>
        /// Gets the preferred server information
        /// </summary>
        ServerAggregationInfo ServerPreferredInfo { get; }

        /// <summary>
        /// Gets or sets the server selection mode
        /// </summary>
        SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Gets the server countries
        /// </summary>
        ReadOnlyCollection<ServerAggregate> ServerCountries { get; }

        /// <summary>
        /// Gets the server cities
        /// </summary>
        ReadOnlyCollection<ServerAggregate> ServerCities { get; }

        /// <summary>
        /// Gets the server locations
        /// </summary>
        ReadOnlyCollection<ServerAggregate> ServerLocations { get; }

        /// <summary>
        /// Gets all servers
        /// </summary>
        ReadOnlyCollection<ServerAggregate> ServerAll { get; }

        /// <summary>
        /// Gets all servers
        /// </summary>
        ReadOnlyCollection<Server> Servers { get; }

        /// <summary>
        /// Gets the server favourite servers
        /// </summary>
        ObservableCollection<string> ServerFavouritesServerIds { get; }

        /// <summary>
        /// Servers changed event
        /// </summary>
        event EventHandler ServersChanged;

        /// <summary>
        /// Servers load changed event
        /// </summary>
        event EventHandler ServersLoadChanged;

        /// <summary>
        /// Servers distance changed event
        /// </summary>
        event EventHandler ServersDistanceChanged;

        /// <summary>
        /// Server selected event
        /// </summary>
        event EventHandler ServerSelectedChanged;

        /// <summary>
        /// Server preferred info changed event
        /// </summary>
        event EventHandler ServerPreferredInfoChanged;

        /// <summary>
        /// Initializes a new instance of class
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task Initialize(CancellationToken token);

        /// <summary>
        /// Gets the aggregated server with specified id
        /// </summary>
        /// <param name="id">Unique Id</param>
        /// <returns>ServerAggregate</returns>
        ServerAggregate ServerGet(string id);

        /// <summary>
        /// Sets the preferred server
        /// </summary>
        /// <param name="server">Server</param>
        void ServerPreferredSet(Server server);

        /// <summary>
        /// Updates the server load collection if expired
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>Task</returns>
        Task ServerLoadInfoUpdateIfNeededAsync(CancellationToken cancellationToken);
    }
}
