using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// Read-only view of the update notice for the UI.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Gets the update information
        /// </summary>
        UpdateInfo UpdateInfo { get; }

        /// <summary>
        /// Update information changed event
        /// </summary>
        event EventHandler UpdateInfoChanged;
    }
}
