using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Ip info provider interface
    /// </summary>
    internal interface IIpInfoProvider
    {
        /// <summary>
        /// Gets the ip info
        /// </summary>
        IpInfo IpInfo { get; }

        /// <summary>
        /// IpInfoChanged Event
        /// </summary>
        event EventHandler IpInfoChanged;
    }
}
