using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    /// <summary>
    /// Engine options and settings object
    /// </summary>
    public class VpnClientEngineOptions
    {
        /// <summary>
        /// The interval at which the authentication check is being performed.
        /// </summary>
        /// <value>
        /// The authentication regular check interval.
        /// </value>
        public TimeSpan? AuthenticationRegularCheckInterval { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VpnClientEngineOptions"/> class.
        /// </summary>
        /// <param name="authenticationRegularCheckInterval">The authentication regular check interval.</param>
        public VpnClientEngineOptions(TimeSpan? authenticationRegularCheckInterval = null)
        {
            // Null means no interval is set.
            AuthenticationRegularCheckInterval = authenticationRegularCheckInterval;
        }
    }
}
