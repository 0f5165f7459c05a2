using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// Diagnostics Service interface
    /// </summary>
    public interface IDiagnosticsService
    {
        /// <summary>
        /// Gets the original ip info
        /// </summary>
        IpInfo IpInfoOriginal { get; }

        /// <summary>
        /// Gets the vpn ip info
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
    }
}
