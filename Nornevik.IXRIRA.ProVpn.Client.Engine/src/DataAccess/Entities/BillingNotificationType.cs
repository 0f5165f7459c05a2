using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
    /// <summary>
    /// Billing Notification Type
    /// </summary>
    public enum BillingNotificationType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Optional
        /// </summary>
        Optional = 1,

        /// <summary>
        /// Account expired
        /// </summary>
        AccountExpired = 2,

        /// <summary>
        /// Account suspended
        /// </summary>
        AccountSuspended = 3
    }
}
