using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Carries the account status that a timed re-authentication returned when it was not Success.
    /// </summary>
    public class AuthenticateTimerEventArgs : EventArgs
    {
        public UserAccountStatus UserAccountStatus { get; }

        public AuthenticateTimerEventArgs(UserAccountStatus userAccountStatus)
        {
            UserAccountStatus = userAccountStatus;
        }
    }
}
