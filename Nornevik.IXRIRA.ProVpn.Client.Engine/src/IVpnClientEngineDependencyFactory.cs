/*
 * Supplies the engine's collaborators. These are the same services the engine exposes publicly,
 * plus the internal timer notifier provider, connection status provider and state machine. The
 * interface is IDisposable, so whoever owns the factory must dispose it when the engine is done
 * with it.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal interface IVpnClientEngineDependencyFactory : IDisposable
    {
        IUserProfileService UserProfileServiceGet();

        IDiagnosticsService DiagnosticsServiceGet();

        IEnvironmentDiagnosticsService EnvironmentDiagnosticsServiceGet();

        IServerService ServerServiceGet();

        IVpnClientService VpnClientServiceGet();

        ISibService SibServiceGet();

        INotificationService NotificationServiceGet();

        IStateTransitionNotifierProvider StateTransitionNotifierProviderGet();

        ITimerNotifierProvider TimerNotifierProviderGet();

        IConnectionStatusProvider ConnectionStatusProviderGet();

        IStateMachine StateMachineGet();
    }
}
