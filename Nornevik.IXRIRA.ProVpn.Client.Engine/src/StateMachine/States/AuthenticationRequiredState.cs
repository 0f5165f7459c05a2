/*
 * Waiting state before login. On entry it clears the user profile data, and if auto-login is not
 * suppressed and the profile manager allows it, it moves straight to authenticating with the last
 * known credentials. Otherwise it stays here until a login request brings credentials, or until a
 * retry reuses the stored ones.
 */
using System.Threading.Tasks;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class AuthenticationRequiredState : StateMachineState<AuthenticationRequiredStateArgs>
    {
        public AuthenticationRequiredState(IManagerProvider managerProvider) : base(managerProvider) { }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            StateMachineStateTransition stateTransition = null;

            // Runs on every entry, whether or not auto-login follows.
            ManagerProvider.UserProfileManager.DataClear();
            if (!Args.IsAutoLoginSuppressed &&
                ManagerProvider.UserProfileManager.AuthenticationAutoGet())
            {
                stateTransition = AuthenticatingStateTransitionCreate();
            }

            // SameStateTransition keeps the machine here, waiting for an event.
            stateTransition = stateTransition ?? StateMachineStateTransition.SameStateTransition;

            return Task.FromResult(stateTransition);
        }

        protected override void OnExit() { }

        /// <summary>
        /// The credentials come from the request itself, and the reason falls back to the default
        /// NotAuthenticated.
        /// </summary>
        public override Task<StateMachineStateTransition> EventHandle(AuthenticationRequestedEvent @event)
        {
            return Task.FromResult((StateMachineStateTransition)
                new AuthenticatingStateTransition(
                    new AuthenticatingStateArgs(
                        @event.UserName,
                        @event.Password)));
        }

        public override Task<StateMachineStateTransition> EventHandle(RetryRequestedEvent @event)
        {
            return Task.FromResult((StateMachineStateTransition)AuthenticatingStateTransitionCreate());
        }

        /// <summary>
        /// Reads the last known user name and password from the profile manager;
        /// AuthenticatingStateArgs throws if either of them is null.
        /// </summary>
        private AuthenticatingStateTransition AuthenticatingStateTransitionCreate()
        {
            return new AuthenticatingStateTransition(
                new AuthenticatingStateArgs(
                    ManagerProvider.UserProfileManager.LastKnownUserName,
                    ManagerProvider.UserProfileManager.LastKnownPassword));
        }
    }
}
