/*
 * Carries the message id that the loading-failed state shows as its error; the id must be
 * non-null, and only the constructor sets it.
 */
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class LoadingFailedStateArgs : StateMachineStateArgs
    {
        public string MessageId { get; private set; }

        public LoadingFailedStateArgs(string messageId)
        {
            if (messageId == null) { throw Error.ArgumentNull(nameof(messageId)); }

            MessageId = messageId;
        }
    }
}
