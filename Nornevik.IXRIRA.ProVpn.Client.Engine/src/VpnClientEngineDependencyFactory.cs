/*
 * Builds one Unity container per engine, fills it with the objects the host supplies, registers
 * the engine's types, and hands resolved services to the engine. The constructor checks every
 * argument before the container exists, registers each one as an instance, then calls
 * RegisterTypes. RegisterTypes only records mappings, so no engine object is built until a Get
 * method resolves it. Most mappings are singletons, created on first request and reused
 * afterwards. Dispose ends the container that owns them.
 */
using System.Diagnostics.CodeAnalysis;
using Unity;
using Unity.Lifetime;
using Microsoft.Practices.Unity.InterceptionExtension;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Factory;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    internal class VpnClientEngineDependencyFactory : IVpnClientEngineDependencyFactory
    {
        /// <summary>
        /// Holds every object the container builds for the life of this factory. The same container
        /// is also passed to the StateMachineStateFactory registered in RegisterTypes.
        /// </summary>
        protected readonly IUnityContainer _unityContainer;

        /// <summary>
        /// All nine arguments are required. The first null throws before any container is created,
        /// so a failed call leaves nothing to dispose.
        /// </summary>
        public VpnClientEngineDependencyFactory(IVpnClientFactoryDiscoverer vpnClientFactoryDiscoverer,
            ISettingsProvider settingsProvider,
            IDispatcher dispatcher,
            IMessageService messageService,
            IApplicationInfo applicationInfo,
            IEnvironmentInfo environmentInfo,
            INetworkStatus networkStatus,
            ITestFactory testFactory, VpnClientEngineOptions options)
        {
            if (vpnClientFactoryDiscoverer == null)
                throw Error.ArgumentNull(nameof(vpnClientFactoryDiscoverer));
            if (settingsProvider == null)
                throw Error.ArgumentNull(nameof(settingsProvider));
            if (dispatcher == null)
                throw Error.ArgumentNull(nameof(dispatcher));
            if (messageService == null)
                throw Error.ArgumentNull(nameof(messageService));
            if (applicationInfo == null)
                throw Error.ArgumentNull(nameof(applicationInfo));
            if (environmentInfo == null)
                throw Error.ArgumentNull(nameof(environmentInfo));
            if (networkStatus == null)
                throw Error.ArgumentNull(nameof(networkStatus));
            if (testFactory == null)
                throw Error.ArgumentNull(nameof(testFactory));
            if (options == null)
                throw Error.ArgumentNull(nameof(options));

            _unityContainer = new UnityContainer();
            // This extension applies the Interceptor and InterceptionBehavior settings on the
            // IDataLoader registration; without it, those settings would not wrap the loader.
            _unityContainer.AddNewExtension<Interception>();
            // Registering the caller's objects as instances means any engine type that asks for
            // one of these interfaces, or for VpnClientEngineOptions, receives that exact object
            // instead of a new one.
            _unityContainer.RegisterInstance(vpnClientFactoryDiscoverer);
            _unityContainer.RegisterInstance(settingsProvider);
            _unityContainer.RegisterInstance(dispatcher);
            _unityContainer.RegisterInstance(messageService);
            _unityContainer.RegisterInstance(applicationInfo);
            _unityContainer.RegisterInstance(environmentInfo);
            _unityContainer.RegisterInstance(networkStatus);
            _unityContainer.RegisterInstance(testFactory);
            _unityContainer.RegisterInstance(options);

            // RegisterTypes builds nothing, so the order in which engine objects are constructed
            // is set later by what each resolved constructor requests.
            RegisterTypes(_unityContainer);
        }

        /// <summary>
        /// Every Get method resolves from the shared container. For singleton mappings, repeated
        /// calls return the object built by the first call, together with the dependencies built
        /// for it.
        /// </summary>
        public IUserProfileService UserProfileServiceGet()
        {
            return _unityContainer.Resolve<IUserProfileService>();
        }

        public IDiagnosticsService DiagnosticsServiceGet()
        {
            return _unityContainer.Resolve<IDiagnosticsService>();
        }

        public IEnvironmentDiagnosticsService EnvironmentDiagnosticsServiceGet()
        {
            return _unityContainer.Resolve<IEnvironmentDiagnosticsService>();
        }

        public IServerService ServerServiceGet()
        {
            return _unityContainer.Resolve<IServerService>();
        }

        public IVpnClientService VpnClientServiceGet()
        {
            return _unityContainer.Resolve<IVpnClientService>();
        }

        public ISibService SibServiceGet()
        {
            return _unityContainer.Resolve<ISibService>();
        }

        public INotificationService NotificationServiceGet()
        {
            return _unityContainer.Resolve<INotificationService>();
        }

        public IStateTransitionNotifierProvider StateTransitionNotifierProviderGet()
        {
            return _unityContainer.Resolve<IStateTransitionNotifierProvider>();
        }

        /// <summary>
        /// Resolving only builds the notifier. It subscribes to state machine events when its
        /// Initialize runs, which VpnClientEngine does right after getting the state machine.
        /// </summary>
        public ITimerNotifierProvider TimerNotifierProviderGet()
        {
            return _unityContainer.Resolve<ITimerNotifierProvider>();
        }

        public IConnectionStatusProvider ConnectionStatusProviderGet()
        {
            return _unityContainer.Resolve<IConnectionStatusProvider>();
        }

        /// <summary>
        /// Resolving the state machine also builds any of its constructor dependencies that have
        /// not yet been created, from this same container.
        /// </summary>
        public IStateMachine StateMachineGet()
        {
            return _unityContainer.Resolve<IStateMachine>();
        }

        /// <summary>
        /// Disposing the container disposes the singletons it owns, which stops their timers.
        /// </summary>
        public void Dispose()
        {
            _unityContainer.Dispose();
        }

        private void RegisterTypes(IUnityContainer unityContainer)
        {
            unityContainer.RegisterType<IServerSelectorStrategyFactory, ServerSelectorStrategyFactory>(new ContainerControlledLifetimeManager());

            // There is no lifetime manager here, so each resolve of IDispatchTimer creates a new
            // timer, each given the registered dispatcher through its constructor.
            unityContainer.RegisterType<IDispatchTimer, DispatchTimer>();
            // The concrete type is registered as a singleton and both interfaces map to it, so
            // IStateMachine and IStateTransitionNotifierProvider share one machine.
            unityContainer.RegisterType<StateMachine.StateMachine>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IStateTransitionNotifierProvider, StateMachine.StateMachine>(new ContainerControlledLifetimeManager());
            // The factory receives this container, so the states it creates share the engine's
            // singletons. A requested state type that is not registered as a singleton comes out
            // as a new object on every Create.
            unityContainer.RegisterInstance<IStateMachineStateFactory>(new StateMachineStateFactory(unityContainer));
            unityContainer.RegisterType<IStateMachine, StateMachine.StateMachine>(new ContainerControlledLifetimeManager());

            // The four groups below only add mappings, so their order does not decide when any
            // object is built.
            RegisterDataAccess(unityContainer);
            RegisterServices(unityContainer);
            RegisterManagers(unityContainer);
            RegisterVpnClient(unityContainer);
        }

        private void RegisterDataAccess(IUnityContainer unityContainer)
        {
            // Both providers are singletons, so the instances VpnClientEngine initializes are the
            // same ones other types receive. TimerNotifierProvider takes its notifier source as
            // Lazy, so building it does not by itself build the state machine.
            unityContainer.RegisterType<IConnectionStatusProvider, ConnectionStatusProvider>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ITimerNotifierProvider, TimerNotifierProvider>(new ContainerControlledLifetimeManager());

            unityContainer.RegisterType<IDataService, DataService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDomainProvider, DomainProvider>(new ContainerControlledLifetimeManager());
            // Every type in this container that asks for an HttpMessageHandler gets this one
            // shared HttpClientHandler.
            unityContainer.RegisterType<System.Net.Http.HttpMessageHandler, System.Net.Http.HttpClientHandler>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IHttpClient, HttpClient>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IHttpClientContext, HttpClientContext>(new ContainerControlledLifetimeManager());
            // InterfaceInterceptor hands out a proxy that implements IDataLoader and routes each
            // call through DataLoaderExceptionHandlerBehaviour before it reaches HttpDataLoader.
            // Because callers get the proxy, casting it to HttpDataLoader does not succeed.
            unityContainer.RegisterType<IDataLoader, HttpDataLoader>(new ContainerControlledLifetimeManager(),
                new Interceptor<InterfaceInterceptor>(), new InterceptionBehavior<DataLoaderExceptionHandlerBehaviour>());
        }

        private void RegisterServices(IUnityContainer unityContainer)
        {
            // Each exposed service is a singleton, so VpnClientEngine's properties and any type
            // taking these interfaces share one object per interface.
            unityContainer.RegisterType<IUserProfileService, UserProfileService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDiagnosticsService, DiagnosticsService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IEnvironmentDiagnosticsService, EnvironmentDiagnosticsService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IServerService, ServerService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IVpnClientService, VpnClientService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISibService, SibService>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<INotificationService, NotificationService>(new ContainerControlledLifetimeManager());
        }

        private void RegisterManagers(IUnityContainer unityContainer)
        {
            // The concrete DiagnosticsManager is a singleton that both of its interfaces map to, so
            // IIpInfoProvider and IDiagnosticsManager resolve to the same instance.
            unityContainer.RegisterType<DiagnosticsManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IIpInfoProvider, DiagnosticsManager>(new ContainerControlledLifetimeManager());
            // Every manager mapping here is a singleton, so each manager interface resolves to one
            // object for the life of the container.
            unityContainer.RegisterType<IUserProfileManager, UserProfileManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IVpnClientManager, VpnClientManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDiagnosticsManager, DiagnosticsManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISpeedTestManager, SpeedTestManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IServerManager, ServerManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<ISibManager, SibManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<INotificationManager, NotificationManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IServerDiagnosticsManager, ServerDiagnosticsManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IManagerProvider, ManagerProvider>(new ContainerControlledLifetimeManager());
        }

        private void RegisterVpnClient(IUnityContainer unityContainer)
        {
            // These facade interfaces come from the VpnClient namespace. Mapping them here lets
            // types that take them be built from this container with a single shared facade each.
            unityContainer.RegisterType<Nornevik.IXRIRA.ProVpn.Client.VpnClient.IDispatcherFacade, DispatcherFacade>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<Nornevik.IXRIRA.ProVpn.Client.VpnClient.ILoggerFacade, LoggerFacade>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IVpnClientParameterProvider, VpnClientParameterProvider>(new ContainerControlledLifetimeManager());
        }
    }
}
