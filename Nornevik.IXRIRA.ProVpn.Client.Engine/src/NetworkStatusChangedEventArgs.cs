using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    /// <summary>
    /// Provides information about nework status change event.
    /// </summary>
    public class NetworkStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A <see cref="System.Boolean">bool</see> value that indicates
        /// whether or not the network is available.
        /// </summary>
        public bool IsAvailable { get; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="NetworkStatusChangedEventArgs"/> class.
        /// </summary>
        /// <param name="isAvailable">A<see cref="System.Boolean">bool</see> value that indicates
        /// whether or not the network is available.</param>
        public NetworkStatusChangedEventArgs(bool isAvailable)
        {
            // The value is fixed when the event is raised and never changes afterwards.
            IsAvailable = isAvailable;
        }
    }
}
