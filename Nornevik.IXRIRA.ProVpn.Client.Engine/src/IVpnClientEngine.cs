/*
 * Public entry point of the engine. It exposes the service objects and the state transition
 * notifiers. It controls the lifecycle through Initialize, retrying or cancelling loading, and
 * Terminate.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IVpnClientEngine
    {
        IDiagnosticsService DiagnosticsService { get; }

        IEnvironmentDiagnosticsService EnvironmentDiagnosticsService { get; }

        IServerService ServerService { get; }

        IUserProfileService UserProfileService { get; }

        IVpnClientService VpnClientService { get; }

        ISibService SibService { get; }

        INotificationService NotificationService { get; }

        IStateTransitionNotifierProvider StateTransitionNotifierProvider { get; }

        void Initialize();

        void LoadingRetry();

        void LoadingCancel();

        void Terminate();
    }
}
