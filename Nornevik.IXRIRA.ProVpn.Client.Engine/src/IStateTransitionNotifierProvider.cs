/*
 * Hands out one entry/exit notifier for each of eleven state-machine states, from Initializing
 * through Notifying. Callers subscribe to the notifier of one state to react only to that state's
 * transitions. LoadingFailed and Disconnecting have notifiers separate from Loading and
 * Disconnected.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IStateTransitionNotifierProvider
    {
        IStateTransitionNotifier StateInitializingNotifier { get; }

        IStateTransitionNotifier StateAuthenticationRequiredNotifier { get; }

        IStateTransitionNotifier StateAuthenticatingNotifier { get; }

        IStateTransitionNotifier StateLoadingNotifier { get; }

        IStateTransitionNotifier StateLoadingFailedNotifier { get; }

        IStateTransitionNotifier StateDisconnectedNotifier { get; }

        IStateTransitionNotifier StateServerSelectingNotifier { get; }

        IStateTransitionNotifier StateConnectingNotifier { get; }

        IStateTransitionNotifier StateConnectedNotifier { get; }

        IStateTransitionNotifier StateDisconnectingNotifier { get; }

        IStateTransitionNotifier StateNotifyingNotifier { get; }
    }
}
