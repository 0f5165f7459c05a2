/*
 * Carries a user name and a SecureString password to the current state's authentication handler,
 * rejecting null for either. Handle calls state.EventHandle(this), where overload resolution on
 * this class's static type picks the AuthenticationRequestedEvent overload. The password instance
 * is stored as given, and nothing here disposes it.
 */
using System;
using System.Security;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    class AuthenticationRequestedEvent : StateMachineEvent
    {
        readonly String _userName = null;
        readonly SecureString _password = null;

        public String UserName
        {
            get { return _userName; }
        }

        public SecureString Password
        {
            get { return _password; }
        }

        public AuthenticationRequestedEvent(String userName, SecureString password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            _userName = userName;
            _password = password;
        }

        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
