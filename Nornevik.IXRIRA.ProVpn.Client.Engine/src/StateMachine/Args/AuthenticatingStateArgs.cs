/*
 * Carries the credentials and the reason for one authentication attempt into the authenticating
 * state. User name and password must be non-null, and the reason is NotAuthenticated when the
 * caller omits it.
 */
using System;
using System.Security;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class AuthenticatingStateArgs : StateMachineStateArgs
    {
        public string UserName { get; }

        public SecureString Password { get; }

        public AuthenticatingReason AuthenticatingReason { get; }

        public AuthenticatingStateArgs(
            string userName,
            SecureString password,
            AuthenticatingReason authenticatingReason = AuthenticatingReason.NotAuthenticated)
        {
            // Empty strings pass; only null throws.
            if (userName == null) { throw new ArgumentNullException(nameof(userName)); }
            if (password == null) { throw new ArgumentNullException(nameof(password)); }

            UserName = userName;
            Password = password;
            AuthenticatingReason = authenticatingReason;
        }
    }
}
