using System;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.Util;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    /// <summary>
    /// Managed entry point.
    /// All methods are non-reentrant and will block until script finishes.
    /// </summary>
    public class EntryPoint
    {
        /// <summary>
        /// Special TaskFactory that will run on a single thread, to emulate the Apple main run loop (CFMessagePort).
        /// </summary>
        public static readonly TaskFactory MidlayerTaskFactory = new TaskFactory(new StaTaskScheduler(1));

        private readonly IInteropSendEvent _nativeSendEvent;
        private readonly ApplicationInfo _applicationInfo;
        private readonly VpnClientEngine _clientEngine;
        private readonly TransitionEventsManager _transitionEventsManager;
        private readonly NetworkStatus _networkStatus;

        /// <summary>
        ///  Entry point constructor.
        /// </summary>
        /// <param name="settingsProvider"><see cref="ISettingsProvider"/> to load initial user settings from.</param>
        /// <param name="options"><see cref="VpnClientEngineOptions"/> to be passed to <see cref="VpnClientEngine"/>.</param>
        /// <param name="initialCulture">Initial culture name in the form <c>&lt;language&gt;-&lt;REGION&gt;</c> e.g., 'en-US'.</param>
        public EntryPoint(ISettingsProvider settingsProvider, VpnClientEngineOptions options, string initialCulture) :
            this(
                settingsProvider, options, initialCulture,
                new InteropProvider(new InteropGet(), new InteropSendEvent(), new InteropSendMessage(), new InteropSendState()))
        {
        }

        /// <summary>
        /// Entry point constructor.
        /// </summary>
        /// <param name="settingsProvider"><see cref="ISettingsProvider"/> to load initial user settings from.</param>
        /// <param name="options"><see cref="VpnClientEngineOptions"/> to be passed to <see cref="VpnClientEngine"/>.</param>
        /// <param name="initialCulture">Initial culture name in the form <c>&lt;language&gt;-&lt;REGION&gt;</c> e.g., 'en-US'.</param>
        /// <param name="interopProvider">Provider of Native functionality deferral wrappers. See <see cref="IInteropProvider"/>.</param>
        internal EntryPoint(ISettingsProvider settingsProvider, VpnClientEngineOptions options, string initialCulture, IInteropProvider interopProvider)
        {
            // The interop provider is checked first because its event sender is needed by the
            // unhandled-exception hook registered right after.
            if (interopProvider == null)
                throw new ArgumentNullException("interopProvider");
            // Stored before the hook is attached so a crash during the remaining construction can
            // still be reported to the native side.
            _nativeSendEvent = interopProvider.NativeSendEvent;

            // Any unhandled exception in the process terminates the engine and forwards the
            // innermost error to the interface.
            AppDomain.CurrentDomain.UnhandledException +=
                (sender, e) => FatalExceptionObject(e.ExceptionObject);

            // These checks run after the crash hook is attached, so a null argument here is still
            // reported through the hook if it goes unhandled.
            if (settingsProvider == null)
                throw new ArgumentNullException("settingsProvider");
            if (options == null)
                throw new ArgumentNullException("options");

            // Logger setup.
            LoggerService.LoggerSet(interopProvider.NativeSendMessage);

            // UIApplicationInfo.
            var applicationInfo = new ApplicationInfo(interopProvider.NativeGet);

            // Environment info.
            var environmentInfo = new EnvironmentInfo(interopProvider.NativeGet);

            // Network status provider.
            var networkStatus = new NetworkStatus();

            // The actual instance.
            var clientEngine = MidlayerTaskFactory.StartNew(
                () =>
                    {
                        // The culture is set on the single midlayer thread, so it applies to every
                        // later engine call, all of which run on that thread.
                        if (initialCulture != null)
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(initialCulture);

                        // The engine is built on the midlayer thread so its thread-bound state
                        // belongs to the thread that all later calls use.
                        return new VpnClientEngine(
                            new VpnClientFactoryDiscoverer(),
                            settingsProvider,
                            new Dispatcher(),
                            new ClientMessageService(interopProvider.NativeSendMessage, x => MessageService.MessageContentGet(x)),
                            applicationInfo,
                            environmentInfo,
                            networkStatus,
                            new ServerDiagnostics.TestFactory(),
                            options);
                    }).Result;
            // Blocking on Result rethrows a constructor failure wrapped in an AggregateException.
            if (clientEngine == null)
                throw new ApplicationException("Vpn Client Engine was not created successfully.");

            // Subscribe to legacy event notifications.
            clientEngine.NotificationService.UpdateInfoChanged += HandleUpdateInfoChanged;
            // Handlers subscribe before the engine is stored in the field; they read
            // _clientEngine, so an event raised before that assignment would find it null.
            clientEngine.UserProfileService.UserProfileInfoChanged += HandleUserProfileInfoChanged;
            clientEngine.UserProfileService.UsernameCleared += HandleEngineClearedUsername;
            clientEngine.UserProfileService.PasswordCleared += HandleEngineClearedPassword;

            // Billing notification.
            clientEngine.UserProfileService.BillingInfoChanged += HandleBillingInfoChanged;

            // Diagnostics service notifications.
            clientEngine.DiagnosticsService.IpInfoOriginalChanged += HandleOriginalIpInfoChanged;
            clientEngine.DiagnosticsService.IpInfoVpnChanged += HandleVpnIpInfoChanged;

            // Servers service notifications.
            clientEngine.ServerService.ServersChanged += HandleServersChanged;
            clientEngine.ServerService.ServerSelectedChanged += HandleSelectedServerChanged;
            clientEngine.ServerService.ServerPreferredInfoChanged += HandlePreferredServerChanged;
            // This subscription is to the favourites collection itself, so every Add or Remove in
            // ToggleFavourite pushes a fresh list to the interface.
            clientEngine.ServerService.ServerFavouritesServerIds.CollectionChanged += HandleServerFavouritesChanged;

            // Store the engine in our instance.
            _clientEngine = clientEngine;

            // Store the application info in our instance.
            _applicationInfo = applicationInfo;

            // Store the network status provider in our instance.
            _networkStatus = networkStatus;

            // Created last; it subscribes to the engine's state notifiers in its own constructor.
            _transitionEventsManager = new TransitionEventsManager(clientEngine, interopProvider.NativeSendState);
        }

        /// <summary>
        /// Initializes engine, including initializing user profile.
        /// </summary>
        public void Initialize()
        {
            LoggerService.Info(Constants.LogCategory.EntryPoint, "Initializing engine.", Constants.LogId.EntryPoint.InitializingEngine);

            // Every public call queues work onto the one midlayer thread and blocks until it
            // finishes, so engine calls never overlap.
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        _clientEngine.Initialize();

                        // Autoconnect can request diagnostic info (e.g. SelectionMode.ShowCityList)... but there doesn't seem to be an event after that.
                        HandleOriginalIpInfoChanged(this, new EventArgs());
                        // IP info is pushed once after initialization whether or not the engine
                        // raised a change event.
                        HandleVpnIpInfoChanged(this, new EventArgs());
                    }).Wait();
        }

        /// <summary>
        /// Terminates engine, allowing cleanup.
        /// </summary>
        public void Terminate()
        {
            LoggerService.Info(Constants.LogCategory.EntryPoint, "Terminating engine.", Constants.LogId.EntryPoint.TerminatingEngine);

            // Terminate is also called from the crash hook, which can run on any thread; if the
            // midlayer thread itself is the one failing, this Wait may never return.
            MidlayerTaskFactory.StartNew(() => _clientEngine.Terminate()).Wait();
        }

        /// <summary>
        /// Retries to load from cache and later, server.
        /// </summary>
        public void RetryLoading()
        {
            MidlayerTaskFactory.StartNew(_clientEngine.LoadingRetry).Wait();
        }

        /// <summary>
        /// Cancels loading from server.
        /// </summary>
        public void CancelLoading()
        {
            MidlayerTaskFactory.StartNew(_clientEngine.LoadingCancel).Wait();
        }

        /// <summary>
        /// ProVpnApp the network disconnected/reconnected status has changed.
        /// </summary>
        /// <param name="isNetworkAvailable">
        /// Indicates if network is available.
        /// </param>
        public void NetworkStatusChanged(bool isNetworkAvailable)
        {
            MidlayerTaskFactory.StartNew(
                () => _networkStatus.InvokeNetworkStatusChanged(isNetworkAvailable))
                .Wait();
        }

        /// <summary>
        /// User logged in with credentials.
        /// </summary>
        /// <param name="username">User's username.</param>
        /// <param name="password">User's password.</param>
        /// <param name="autoLoginEnabled">Remembers User's password.</param>
        public void Authenticate(string username, SecureString password, bool autoLoginEnabled)
        {
            // Auto-login is set before authenticating so the engine knows whether to keep the
            // password when the attempt succeeds.
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        _clientEngine.UserProfileService.IsAutoLoginEnabled = autoLoginEnabled;
                        _clientEngine.UserProfileService.Authenticate(username, password);
                    }).Wait();
        }

        /// <summary>
        /// Retries to authenticate again using last-used username and password.
        /// </summary>
        public void RetryAuthentication()
        {
            MidlayerTaskFactory.StartNew(() => _clientEngine.UserProfileService.AuthenticatingRetry()).Wait();
        }

        /// <summary>
        /// Cancels authentication.
        /// </summary>
        public void CancelAuthentication()
        {
            MidlayerTaskFactory.StartNew(() => _clientEngine.UserProfileService.AuthenticatingCancel()).Wait();
        }

        /// <summary>
        /// User has logged out.
        /// </summary>
        public void Logout()
        {
            MidlayerTaskFactory.StartNew(() => _clientEngine.UserProfileService.Logout()).Wait();
        }

        /// <summary>
        /// Mark <see cref="UserState.Notifying"/> as exited, allowing the engine to transition to either
        /// <see cref="UserState.Menu"/> or <see cref="UserState.Exited"/> depending on whether ProVPN should stay open in
        /// the menu bar.
        /// </summary>
        /// <param name="hasBannerShown">Indicator whether export banner has been shown.</param>
        public void FinishNotifying(bool hasBannerShown)
        {
            // The banner flag only picks which engine exit method is called; both leave the
            // notifying state.
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        if (hasBannerShown)
                        {
                            _clientEngine.UserProfileService.NotifyingExit();
                        }
                        else
                        {
                            _clientEngine.UserProfileService.NotifyingExitBannerNotDisplayed();
                        }
                    }).Wait();
        }

        /// <summary>
        /// Gets the selected server.
        /// </summary>
        /// <returns>The currently-selected server or <c>null</c> if none was previously selected.</returns>
        public ServerAggregate SelectedServer()
        {
            // Handlers call this from engine events that normally fire on the midlayer thread; the
            // one-thread scheduler is then waited on from its own thread, which may only complete
            // if that scheduler runs the nested task inline.
            return MidlayerTaskFactory.StartNew(
                () => _clientEngine.ServerService.ServerSelectedId == null
                    ? null
                    : _clientEngine.ServerService.ServerGet(_clientEngine.ServerService.ServerSelectedId)).Result;
        }

        /// <summary>
        /// Sets the selected server.
        /// </summary>
        public void SelectedServer(string serverId)
        {
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        _clientEngine.ServerService.ServerSelectedId = serverId;
                    })
                .Wait();
        }

        /// <summary>
        /// Toggles favourite status of a given server.
        /// </summary>
        /// <param name="serverId"><see cref="ServerAggregate.Id"/> of the item in question.</param>
        public void ToggleFavourite(string serverId)
        {
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        // Contains, Remove and Add run together on the midlayer thread, so two
                        // toggles of the same id cannot interleave.
                        if (_clientEngine.ServerService.ServerFavouritesServerIds.Contains(serverId))
                        {
                            _clientEngine.ServerService.ServerFavouritesServerIds.Remove(serverId);
                        }
                        else
                        {
                            _clientEngine.ServerService.ServerFavouritesServerIds.Add(serverId);
                        }
                    }).Wait();
        }

        /// <summary>
        /// List of all countries currently loaded from server list.
        /// </summary>
        /// <returns>Loaded array of countries.</returns>
        public ServerAggregate[] ServerCountries()
        {
            return MidlayerTaskFactory.StartNew(
                () =>
                    {
                        // Results are sorted by name and copied into an array so the caller gets a
                        // snapshot rather than a live engine collection.
                        return _clientEngine.ServerService.ServerCountries.OrderBy(x => x.Name).ToArray();
                    }).Result;
        }

        /// <summary>
        /// List of all cities currently loaded from server list.
        /// </summary>
        /// <returns>Loaded array of cities.</returns>
        public ServerAggregate[] ServerCities()
        {
            return MidlayerTaskFactory.StartNew(
                () =>
                    {
                        return _clientEngine.ServerService.ServerCities.OrderBy(x => x.Name).ToArray();
                    }).Result;
        }

        /// <summary>
        /// Preferred connection aggregation wrapper.
        /// </summary>
        /// <returns>Wrapper around user's preferred connection mode.</returns>
        public ServerAggregationInfo ServerPreferred()
        {
            return MidlayerTaskFactory.StartNew(
                () =>
                    {
                        return _clientEngine.ServerService.ServerPreferredInfo;
                    }).Result;
        }

        /// <summary>
        /// List of all user's favourties either countries or cities.
        /// </summary>
        /// <returns>Loaded array of selected favourties.</returns>
        public ServerAggregate[] ServerFavourites()
        {
            // The service reference is taken on the calling thread; only the collections are read
            // on the midlayer thread.
            var serverService = _clientEngine.ServerService;
            return MidlayerTaskFactory.StartNew(
                () =>
                    {
                        // A hash set makes each membership test constant time, and duplicate ids
                        // collapse to one.
                        var favouriteIds = new System.Collections.Generic.HashSet<string>(serverService.ServerFavouritesServerIds);
                        // Countries and cities share one id space here, so a favourite may be
                        // either; entries with the same id in both lists would both appear.
                        return (from x in (serverService.ServerCountries.Concat(serverService.ServerCities))
                            where favouriteIds.Contains(x.Id)
                            orderby x.Name
                            select x).ToArray();
                    }).Result;
        }

        /// <summary>
        /// Connect to VPN interface.
        /// </summary>
        /// <param name="selectionMode">
        /// Provider of selection initial wizard.
        /// <see cref="SelectionMode"/>.
        /// </param>
        public void VpnConnect(SelectionMode selectionMode)
        {
            MidlayerTaskFactory.StartNew(
                () =>
                {
                    // The connect task is started and not awaited, so this returns once the
                    // request is queued, not when the connection is up.
                    _clientEngine.VpnClientService.ConnectAsync(selectionMode);
                }).Wait();
        }

        /// <summary>
        /// Disconnect, cancelling connecting or disconnecting the VPN interface.
        /// </summary>
        public void VpnDisconnect()
        {
            MidlayerTaskFactory.StartNew(
                () =>
                    {
                        LoggerService.Debug(Constants.LogCategory.EntryPoint, "Native => Midlayer::ConnectCancel/Disconnect");

                        // The branch is picked from flags kept by the transitions manager; if none
                        // is set, the request is logged and dropped.
                        if (_transitionEventsManager.IsConnectingState)
                        {
                            LoggerService.Debug(Constants.LogCategory.EntryPoint, "Midlayer => Engine::ConnectCancel");
                            _clientEngine.VpnClientService.ConnectCancelAsync();

                            LoggerService.Debug(Constants.LogCategory.EntryPoint, "Midlayer => Native::StateCancelling");
                            // The engine has no cancelling state of its own, so the interface is
                            // told directly right after cancellation is requested.
                            _transitionEventsManager.TransitToPseudoCancellingState();
                        }
                        else if (_transitionEventsManager.IsServerSelectingState)
                        {
                            LoggerService.Debug(Constants.LogCategory.EntryPoint, "Midlayer => Engine::ConnectCancel");
                            // No pseudo-cancelling state is sent while selecting a server; only
                            // connecting shows it.
                            _clientEngine.VpnClientService.ConnectCancelAsync();
                        }
                        else if (_transitionEventsManager.IsConnectedState)
                        {
                            LoggerService.Debug(Constants.LogCategory.EntryPoint, "Midlayer => Engine::Disconnect");
                            _clientEngine.VpnClientService.DisconnectAsync();
                        }
                        else
                        {
                            LoggerService.Info(
                                Constants.LogCategory.EntryPoint, "Attempt to cancel or disconnect VPN connection in an unsupported state ignored.", Constants.LogId.EntryPoint.DisconnectInvalidState);
                        }
                    }).Wait();
        }

        /// <summary>
        /// Handles the update info changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleUpdateInfoChanged(object sender, EventArgs args)
        {
            var updateInfo = _clientEngine.NotificationService.UpdateInfo;
            // The update is forwarded only when strictly newer than the running version; an equal
            // version counts as up to date.
            if (updateInfo.Version > _applicationInfo.Version)
            {
                LoggerService.Info(Constants.LogCategory.EntryPoint, string.Format("New client version available! Latest version: {0}.", updateInfo.Version), Constants.LogId.EntryPoint.ClientUpdateAvailable);
                _nativeSendEvent.UpdateInfoChanged(updateInfo);
            }
            else
            {
                LoggerService.Info(Constants.LogCategory.EntryPoint, string.Format("Client version is up to date! Latest version: {0}.", updateInfo.Version), Constants.LogId.EntryPoint.ClientUpdateNotRequired);
            }
        }

        /// <summary>
        /// Handles the user profile info changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleUserProfileInfoChanged(object sender, EventArgs args)
        {
            var userProfileInfo = _clientEngine.UserProfileService.UserProfileInfo;
            _nativeSendEvent.UserProfileInfoChanged(userProfileInfo);
            // The profile is forwarded even when null; only the log line needs the account.
            if (userProfileInfo?.UserAccount != null)
                LoggerService.Debug(Constants.LogCategory.EntryPoint, string.Format("User Profile Info updated: [username: {0}]", userProfileInfo.UserAccount.Username));
        }

        /// <summary>
        /// Handles the engine cleared username.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleEngineClearedUsername(object sender, EventArgs args)
        {
            _nativeSendEvent.EngineClearedUsername();
        }

        /// <summary>
        /// Handles the engine cleared password.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleEngineClearedPassword(object sender, EventArgs args)
        {
            _nativeSendEvent.EngineClearedPassword();
        }

        /// <summary>
        /// Handles the billing info changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleBillingInfoChanged(object sender, EventArgs args)
        {
            var billingInfo = _clientEngine.UserProfileService.BillingInfo;
            _nativeSendEvent.BillingInfoChanged(billingInfo);
        }

        /// <summary>
        /// Handles the original IP info changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleOriginalIpInfoChanged(object sender, EventArgs args)
        {
            var originalIpInfo = _clientEngine.DiagnosticsService.IpInfoOriginal;
            _nativeSendEvent.OriginalIpInfoChanged(originalIpInfo);
        }

        /// <summary>
        /// Handles the VPN IP info changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleVpnIpInfoChanged(object sender, EventArgs args)
        {
            var vpnIpInfo = _clientEngine.DiagnosticsService.IpInfoVpn;
            _nativeSendEvent.VpnIpInfoChanged(vpnIpInfo);
        }

        /// <summary>
        /// Handles the servers changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleServersChanged(object sender, EventArgs args)
        {
            _nativeSendEvent.ServersChanged();

            // Assume that server went through a hiccup (i.e. ServersSearch wasn't able to find the previously selected server), check for special cases.
            if (_clientEngine.ServerService.ServerSelectedId != null)
                HandleSelectedServerChanged(this, new EventArgs());

            HandleServerFavouritesChanged(this, new EventArgs());
            HandlePreferredServerChanged(this, new EventArgs());
        }

        /// <summary>
        /// Handles the selected server changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleSelectedServerChanged(object sender, EventArgs args)
        {
            _nativeSendEvent.SelectedServerChanged(SelectedServer());
        }

        /// <summary>
        /// Handles the preferred server changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandlePreferredServerChanged(object sender, EventArgs args)
        {
            _nativeSendEvent.PreferredServerChanged(ServerPreferred());
        }

        /// <summary>
        /// Handles the server favourites changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void HandleServerFavouritesChanged(object sender, EventArgs args)
        {
            _nativeSendEvent.FavouriteServersChanged(ServerFavourites());
        }

        /// <summary>
        /// Deal with exceptions thrown by the EventHandler.
        /// </summary>
        /// <param name="exceptionObject">The exception object.</param>
        private void FatalExceptionObject(object exceptionObject)
        {
            // Non-exception throw objects are wrapped so a message and stack trace can always be
            // sent.
            var ex = exceptionObject as Exception;
            if (ex == null)
                ex = new NotSupportedException("Unhandled exception does not derive from System.Exception: " + exceptionObject);

            // Traverse tree to find initial exception's message/stack trace.
            while (ex.InnerException != null)
                ex = ex.InnerException;

            // A created engine is terminated before the interface hears of the error.
            if (_clientEngine != null)
                Terminate();

            _nativeSendEvent.EngineUnhandledException(ex.Message, ex.StackTrace);
        }
    }
}
