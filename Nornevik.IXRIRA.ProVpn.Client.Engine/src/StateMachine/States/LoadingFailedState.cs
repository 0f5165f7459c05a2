/*
 * Error state after loading fails. Entry shows the failure's message id through the message
 * service and then waits. A retry goes back to loading, and a cancel clears the password and
 * returns to authentication required with auto-login allowed.
 */
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class LoadingFailedState : StateMachineState<LoadingFailedStateArgs>
    {
        private readonly IMessageService _messageService;

        public LoadingFailedState(IManagerProvider managerProvider, IMessageService messageService) : base(managerProvider) {
            if (messageService == null) { throw Error.ArgumentNull(nameof(messageService)); }

            _messageService = messageService;
        }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            // MessageId is never null here, because LoadingFailedStateArgs rejects null.
            _messageService.LoadingFailedStateErrorShow(Args.MessageId);

            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }

        protected override void OnExit() { }

        /// <summary>
        /// Starts loading again from the beginning with new args.
        /// </summary>
        public override Task<StateMachineStateTransition> EventHandle(RetryRequestedEvent @event)
        {
            return Task.FromResult(
                (StateMachineStateTransition)
                new LoadingStateTransition(
                    new LoadingStateArgs()));
        }

        public override Task<StateMachineStateTransition> EventHandle(CancelRequestedEvent @event)
        {
            // Only the password is cleared; the stored user name is left as it is.
            ManagerProvider.UserProfileManager.PasswordClear();

            return Task.FromResult(
                (StateMachineStateTransition)
                new AuthenticationRequiredStateTransition(
                    new AuthenticationRequiredStateArgs(false)));
        }
    }
}
