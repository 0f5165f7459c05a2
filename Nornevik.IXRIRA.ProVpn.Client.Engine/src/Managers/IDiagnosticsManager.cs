using System;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Diagnostics manager interface
    /// </summary>
    internal interface IDiagnosticsManager
    {
        /// <summary>
        /// Gets the original ip information
        /// </summary>
        IpInfo IpInfoOriginal { get; }
        
        /// <summary>
        /// Gets the vpn ip information
        /// </summary>
        IpInfo IpInfoVpn { get; }

        /// <summary>
        /// Original ip information changed event
        /// </summary>
        event EventHandler IpInfoOriginalChanged;
        
        /// <summary>
        /// Vpn ip information changed event
        /// </summary>
        event EventHandler IpInfoVpnChanged;

        /// <summary>
        /// Initializes a new instance of the manager
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task InitializeAsync(CancellationToken token);

        /// <summary>
        /// Tries to get Vpn Ip info from data source
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task IpInfoVpnFetchTryAsync(CancellationToken token);
        
        /// <summary>
        /// Tries to get Original Ip info from data source
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task IpInfoOriginalFetchTryAsync(CancellationToken token);

        /// <summary>
        /// Subscribes to network status changed event
        /// </summary>
        void NetworkStatusChangedEventSubscribe();

        /// <summary>
        /// Unsubscribes to network status changed event
        /// </summary>
        void NetworkStatusChangedEventUnsubscribe();

        /// <summary>
        /// Clears the vpn ip info
        /// </summary>
        void IpInfoVpnClear();
    }
}
