using System;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Holds the latest update notice and raises an event when it changes.
    /// </summary>
    internal interface INotificationManager
    {
        /// <summary>
        /// Gets the update information
        /// </summary>
        UpdateInfo UpdateInfo { get; }

        /// <summary>
        /// Update information changed event
        /// </summary>
        event EventHandler UpdateInfoChanged;

        /// <summary>
        /// Initializes a new instance of class
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        Task Initialize(CancellationToken cancellationToken);
    }
}
