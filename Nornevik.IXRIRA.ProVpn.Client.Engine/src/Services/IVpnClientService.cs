using System;
using System.Linq;
using System.Collections.ObjectModel;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// VpnClient service interface
    /// </summary>
    public interface IVpnClientService
    {
        /// <summary>
        /// Gets the collection of VpnClient
        /// </summary>
        ReadOnlyCollection<VpnClientInfo> VpnClients {get;}

        /// <summary>
        /// Gets or sets the selected VpnClient Id
        /// </summary>
        string VpnClientSelectedId {get; set;}

        /// <summary>
        /// Vpn Client selected changed event
        /// </summary>
        event EventHandler VpnClientSelectedChanged;
        
        /// <summary>
        /// Gets VpnClientInfo object
        /// </summary>
        /// <param name="vpnClientId">VpnClient Id</param>
        /// <returns>VpnClientInfo</returns>
        VpnClientInfo VpnClientGet(string vpnClientId);

        /// <summary>
        /// Connects the client to server asynchronously
        /// </summary>
        /// <param name="mode">Selection mode</param>
        void ConnectAsync(SelectionMode mode);

        /// <summary>
        /// Cancels the connect task
        /// </summary>
        void ConnectCancelAsync();

        /// <summary>
        /// Disconnects the client from server asynchronously
        /// </summary>
        void DisconnectAsync();

        /// <summary>
        /// Reconnects the client to server asynchronously
        /// </summary>
        void ReconnectAsync();   
    }
}
