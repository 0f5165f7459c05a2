/*
 * Carries the disconnect reason into the disconnected state; the parameterless constructor leaves
 * the reason at the enum's default value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class DisconnectedStateArgs : StateMachineStateArgs
    {
        public DisconnectReason DisconnectReason { get; }

        public DisconnectedStateArgs() { }

        public DisconnectedStateArgs(DisconnectReason disconnectReason)
        {
            DisconnectReason = disconnectReason;
        }
    }
}
