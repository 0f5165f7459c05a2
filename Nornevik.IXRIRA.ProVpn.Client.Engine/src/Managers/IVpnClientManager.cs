using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using System.Threading;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// VpnClient Manager interface
    /// </summary>
    internal interface IVpnClientManager
    {
        /// <summary>
        /// Gets the collection of VpnClients
        /// </summary>
        ReadOnlyDictionary<string, IVpnClientFactory> VpnClientFactories { get; }

        /// <summary>
        /// Gets or sets the selected VpnClient Id
        /// </summary>
        string VpnClientSelectedId { get; set; }
        
        /// <summary>
        /// Vpn Client selected changed event
        /// </summary>
        event EventHandler VpnClientSelectedChanged;

        /// <summary>
        /// Connection interrupted event
        /// </summary>
        event EventHandler<ConnectionInterruptedEventArgs> ConnectionInterrupted;

        /// <summary>
        /// Connects to server
        /// </summary>
        /// <param name="vpnEndPoint">Server endpoint address</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task ConnectAsync(IVpnEndPoint vpnEndPoint, CancellationToken token);

        /// <summary>
        /// Disconnects from server
        /// </summary>
        /// <returns>Task</returns>
        Task DisconnectAsync();

        /// <summary>
        /// Disconnect all pending sessions
        /// </summary>
        /// <returns>Task</returns>
        Task DisconnectAllAsync();
    }
}
