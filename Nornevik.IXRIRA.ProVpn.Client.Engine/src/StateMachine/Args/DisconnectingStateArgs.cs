/*
 * Carries the reason a disconnect was started into the disconnecting state, which picks its next
 * state from it; the parameterless constructor leaves the reason at the enum's default value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class DisconnectingStateArgs : StateMachineStateArgs
    {
        private readonly DisconnectReason _disconnectReason;

        public DisconnectReason DisconnectReason
        {
            get { return _disconnectReason; }
        }

        public DisconnectingStateArgs() { }

        public DisconnectingStateArgs(DisconnectReason disconnectReason)
        {
            _disconnectReason = disconnectReason;
        }
    }
}
