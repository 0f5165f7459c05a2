using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    /// <summary>
    /// Provides high level access to the VPN state machine
    /// and to various functional modules.
    /// </summary>
    public class VpnClientEngine : IVpnClientEngine
    {
        private readonly IVpnClientEngineDependencyFactory _vpnClientEngineDependencyFactory;
        private readonly IStateMachine _stateMachine;

        /// <summary>
        /// Provides access to user profile related functionality.
        /// </summary>
        public IUserProfileService UserProfileService { get; }
        /// <summary>
        /// Provides access to diagnostics and debugging related functionality.
        /// </summary>
        public IDiagnosticsService DiagnosticsService { get; }
        /// <summary>
        /// Provides access to diagnostics related to the environment.
        /// </summary>
        public IEnvironmentDiagnosticsService EnvironmentDiagnosticsService { get; }
        /// <summary>
        /// Provides access to VPN server related functionality.
        /// </summary>
        public IServerService ServerService { get; }
        /// <summary>
        /// Provides access to VPN client related functionality.
        /// </summary>
        public IVpnClientService VpnClientService { get; }
        /// <summary>
        /// Provides access to SIB related functionality.
        /// </summary>
        public ISibService SibService { get; }
        /// <summary>
        /// Provides access to notification service related functionality.
        /// </summary>
        public INotificationService NotificationService { get; }
        /// <summary>
        /// Provides access to the state machine state transition events.
        /// </summary>
        public IStateTransitionNotifierProvider StateTransitionNotifierProvider { get; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VpnClientEngine"/> class.
        /// </summary>
        public VpnClientEngine(IVpnClientFactoryDiscoverer vpnClientFactoryDiscoverer,
            ISettingsProvider settingsProvider,
            IDispatcher dispatcher,
            IMessageService messageService,
            IApplicationInfo applicationInfo,
            IEnvironmentInfo environmentInfo,
            INetworkStatus networkStatus,
            ITestFactory testFactory, VpnClientEngineOptions options)
            : this(
                  new VpnClientEngineDependencyFactory(vpnClientFactoryDiscoverer, settingsProvider, dispatcher, messageService, applicationInfo, environmentInfo, networkStatus, testFactory, options))
        {
        }

        //Allows unit tests to inject mock services.
        internal VpnClientEngine(IVpnClientEngineDependencyFactory vpnClientEngineDependencyFactory)
        {
            if (vpnClientEngineDependencyFactory == null)
                throw Error.ArgumentNull(nameof(vpnClientEngineDependencyFactory));

            _vpnClientEngineDependencyFactory = vpnClientEngineDependencyFactory;
            // The state machine is resolved first, and the state-dependent modules subscribe next,
            // so their handlers are attached before Initialize starts the machine.
            _stateMachine = _vpnClientEngineDependencyFactory.StateMachineGet();
            StateMachineDependentModulesResolve();

            UserProfileService = _vpnClientEngineDependencyFactory.UserProfileServiceGet();
            DiagnosticsService = _vpnClientEngineDependencyFactory.DiagnosticsServiceGet();
            EnvironmentDiagnosticsService = _vpnClientEngineDependencyFactory.EnvironmentDiagnosticsServiceGet();
            ServerService = _vpnClientEngineDependencyFactory.ServerServiceGet();
            VpnClientService = _vpnClientEngineDependencyFactory.VpnClientServiceGet();
            SibService = _vpnClientEngineDependencyFactory.SibServiceGet();
            NotificationService = _vpnClientEngineDependencyFactory.NotificationServiceGet();
            StateTransitionNotifierProvider = _vpnClientEngineDependencyFactory.StateTransitionNotifierProviderGet();
        }

        /// <summary>
        /// Initializes the client engine.
        /// </summary>
        public void Initialize()
        {
            // The returned task is not awaited, so this method returns before the machine has
            // started, and start failures do not come out here.
            _stateMachine.StartAsync();
        }

        /// <summary>
        /// Requests a loading retry.
        /// </summary>
        public void LoadingRetry()
        {
            // Retry and cancel are queued as events on the state machine; the call does not wait
            // for them to be handled.
            _stateMachine.EventHandleAsync(new RetryRequestedEvent());
        }

        /// <summary>
        /// Requests a loading cancel.
        /// </summary>
        public void LoadingCancel()
        {
            _stateMachine.EventHandleAsync(new CancelRequestedEvent());
        }

        /// <summary>
        /// Terminates the client engine and releases what it created, which stops its timers.
        /// </summary>
        public void Terminate()
        {
            _vpnClientEngineDependencyFactory.Dispose();
        }

        /// <summary>
        /// Both providers are resolved and initialized only to hook state transition events; the
        /// engine does not keep them.
        /// </summary>
        private void StateMachineDependentModulesResolve()
        {
            // This must run before StartAsync, or early transitions such as leaving the loading
            // state are missed.
            _vpnClientEngineDependencyFactory.TimerNotifierProviderGet().Initialize();
            _vpnClientEngineDependencyFactory.ConnectionStatusProviderGet().Initialize();
        }
    }
}
