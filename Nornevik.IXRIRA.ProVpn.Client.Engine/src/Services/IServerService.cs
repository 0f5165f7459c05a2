using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using System.Collections.ObjectModel;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// Server Service interface
    /// </summary>
    public interface IServerService
    {
        /// <summary>
        /// Gets or sets the selected server Id
        /// </summary>
        string ServerSelectedId { get; set; }

        /// <summary>
        /// Gets the preferred server information
        /// </summary>
        ServerAggregationInfo ServerPreferredInfo { get; }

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
        /// Gets the server locations
        /// </summary>
        ReadOnlyCollection<ServerAggregate> ServerAll { get; }

        /// <summary>
        /// Gets a list of server ids that are marked as favourites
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
        /// Gets the aggregated server with specified id
        /// </summary>
        /// <param name="id">Unique Id</param>
        /// <returns>ServerAggregate</returns>
        ServerAggregate ServerGet(string id);
    }
}
