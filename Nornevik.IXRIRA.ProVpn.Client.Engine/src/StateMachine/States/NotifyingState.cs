/*
 * Holding state that shows a notice. Entry does nothing, and the state waits until an exit request
 * arrives, then returns the transition stored in its args, such as the one LoadingState builds
 * toward disconnected.
 */
using System.Threading.Tasks;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class NotifyingState : StateMachineState<NotifyingStateArgs>
    {
        private readonly IMessageService _messageService;

        public NotifyingState(IManagerProvider managerProvider, IMessageService messageService) : base(managerProvider)
        {
            if (messageService == null) { throw Error.ArgumentNull(nameof(messageService)); }

            _messageService = messageService;
        }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }

        protected override void OnExit() { }

        public override Task<StateMachineStateTransition> EventHandle(NotifyingExitRequestedEvent @event)
        {
            // The message id is shown as an error only when the caller reports that it could not
            // display a banner and an id was given; either way, the stored transition follows.
            if (!@event.CouldDisplayBanner && Args.MessageId != null)
            {
                _messageService.NotifyingStateErrorShow(Args.MessageId);
            }

            return Task.FromResult(Args.NextStateTransition);
        }
    }
}
