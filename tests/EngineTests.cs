/*
 * Checks how the engine's dependency graph is wired and how its data-access layer behaves, using
 * the engine's own factory with its Unity container opened through a subclass. One test starts and
 * stops a full engine. It then resolves services from a fresh container to confirm that paired
 * interfaces share one instance and that Terminate disposes each dispatch timer created. Another
 * test points the data loader at local listeners that stall, answer plain HTTP, serve broken gzip
 * or cannot resolve, and checks each fault's message id. A third traces which domain lists the
 * provider returns before and after connecting.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.Ixrira.Vpn.Client.Messages;
using StandInBackend;
using Unity;
using Xunit;
using TestFactory = Nornevik.IXRIRA.ProVpn.Client.Midlayer.ServerDiagnostics.TestFactory;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// The engine's own dependency factory, built from the midlayer's parts as EntryPoint does,
        /// with its container open to the test.
        /// </summary>
        private class ContainerAccess : VpnClientEngineDependencyFactory
        {
            /// <summary>
            /// Builds the same kinds of parts the engine test builds by hand, each with its own
            /// RecordingInterop, so resolving through Container gives the graph a real engine would
            /// get.
            /// </summary>
            public ContainerAccess()
                : base(new VpnClientFactoryDiscoverer(), new SettingsProvider(), new Dispatcher(),
                    new ClientMessageService(new RecordingInterop(), id => MessageService.MessageContentGet(id)),
                    new ApplicationInfo(new RecordingInterop()), new EnvironmentInfo(new RecordingInterop()), new NetworkStatus(),
                    new TestFactory(), new VpnClientEngineOptions())
            {
            }

            /// <summary>
            /// Exposes the base factory's protected container so tests can register overrides
            /// before anything is resolved from it.
            /// </summary>
            public IUnityContainer Container => _unityContainer;
        }

        private class RecordingTimer : IDispatchTimer
        {
            /// <summary>
            /// Static and shared across tests, so the graph test clears it before building its
            /// container; the constructor locks it because timers may be created on any thread.
            /// </summary>
            public static readonly List<RecordingTimer> Created = new List<RecordingTimer>();
            public bool IsDisposed;
            public RecordingTimer() { lock (Created) Created.Add(this); }
            /// <summary>
            /// Handlers are dropped, so Elapsed never fires and nothing the engine schedules on
            /// these timers runs during a test.
            /// </summary>
            public event EventHandler<ElapsedEventArgs> Elapsed { add { } remove { } }
            public TimeSpan Interval { get; set; }
            public void Start() { }
            public void Stop() { }
            /// <summary>
            /// Only records disposal; the graph test checks this flag on each recorded timer after
            /// Terminate.
            /// </summary>
            public void Dispose() => IsDisposed = true;
        }

        private class FixedDomains : IDomainProvider
        {
            public Dictionary<DomainCategory, string> Domains = new Dictionary<DomainCategory, string>();
            /// <summary>
            /// Returns a one-element array from the dictionary; a category the test did not fill in
            /// throws KeyNotFoundException, so the loader test sets all four categories it uses.
            /// </summary>
            public string[] DomainsGet(DomainCategory category) => new[] { Domains[category] };
        }

        /// <summary>
        /// A settable connection flag, so the domain test can switch the provider between its
        /// disconnected and connected lists without any VPN.
        /// </summary>
        private class ConnectionStatus : IConnectionStatusProvider
        {
            public bool IsConnected { get; set; }
            public void Initialize() { }
        }

        [Fact]
        public void GraphSharesItsSingletonsAndTerminateReleasesThem()
        {
            var interop = new RecordingInterop();
            var engine = new VpnClientEngine(new VpnClientFactoryDiscoverer(), new SettingsProvider(), new Dispatcher(),
                new ClientMessageService(interop, id => MessageService.MessageContentGet(id)), new ApplicationInfo(interop),
                new EnvironmentInfo(interop), new NetworkStatus(), new TestFactory(), new VpnClientEngineOptions());
            var loginState = new ManualResetEventSlim();
            // Subscribed before Initialize so the entry into the login state cannot be missed; the
            // wait below allows five seconds for it.
            engine.StateTransitionNotifierProvider.StateAuthenticationRequiredNotifier.Entered += (sender, e) => loginState.Set();
            // The machine that Initialize starts is the one whose notifiers the engine hands out.
            engine.Initialize();
            Assert.True(loginState.Wait(5000));
            engine.Terminate();

            // Cleared first because the list is static and could still hold timers from an earlier
            // test.
            RecordingTimer.Created.Clear();
            var factory = new ContainerAccess();
            // Registered before any resolve, so every IDispatchTimer the graph builds is a
            // RecordingTimer whose disposal can be checked.
            factory.Container.RegisterType<IDispatchTimer, RecordingTimer>();
            // Two interfaces resolving to the same instance means one singleton serves both; the
            // next assert checks the same for the state machine and its notifier provider.
            Assert.Same(factory.Container.Resolve<IIpInfoProvider>(), factory.Container.Resolve<IDiagnosticsManager>());
            Assert.Same(factory.Container.Resolve<IStateMachine>(), factory.Container.Resolve<IStateTransitionNotifierProvider>());

            new VpnClientEngine(factory).Terminate();
            // The static data timer of DataService and the re-authentication timer of UserProfileManager.
            Assert.Equal(2, RecordingTimer.Created.Count);
            // Every timer counted above must have been disposed by Terminate.
            Assert.All(RecordingTimer.Created, timer => Assert.True(timer.IsDisposed));
        }

        [Fact]
        public async Task LoaderFaultsComeOutOfTheProxyAsDataLoaderExceptionsWithTheirIds()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            var plain = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            plain.Start();
            var held = new List<Socket>();
            // Accepts and keeps each connection without reading or replying, so a client waits
            // until its own timeout; the list keeps the sockets referenced so they stay open. The
            // loop ends when Stop makes AcceptSocket throw.
            _ = Task.Run(() => { while (true) held.Add(silent.AcceptSocket()); });
            // Answers every connection with one fixed plain HTTP response and closes it.
            _ = Task.Run(() =>
            {
                while (true)
                {
                    using (var socket = plain.AcceptSocket())
                        socket.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhello"));
                }
            });

            // Serves a response labelled as gzip whose body is not gzip, so decoding the static
            // data fails.
            using (var malformed = new TlsHttpServer(0, request => new HttpResponse(200, "application/x-gzip", "not gzip")))
            {
                var domains = new FixedDomains();
                domains.Domains[DomainCategory.Authentication] = "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
                domains.Domains[DomainCategory.AccountNotification] = "127.0.0.1:" + ((IPEndPoint)plain.LocalEndpoint).Port;
                // The reserved .invalid top-level name never resolves, so the IP info request
                // fails at name lookup.
                domains.Domains[DomainCategory.Ip] = "backend.invalid";
                domains.Domains[DomainCategory.StaticData] = "127.0.0.1:" + malformed.Port;
                var factory = new ContainerAccess();
                factory.Container.RegisterInstance<IDomainProvider>(domains);
                var loader = factory.Container.Resolve<IDataLoader>();

                var password = new System.Security.SecureString();
                // All four calls start before any await, so their waits overlap; the stalled one
                // is awaited last because it ends only on its timeout.
                var timeout = Assert.ThrowsAsync<DataLoaderException>(() => loader.Authenticate("alice", password, CancellationToken.None));
                var tls = Assert.ThrowsAsync<DataLoaderException>(() => loader.BillingInfoGet("alice", password, CancellationToken.None));
                var name = Assert.ThrowsAsync<DataLoaderException>(() => loader.IpInfoGet(CancellationToken.None));
                var data = Assert.ThrowsAsync<DataLoaderException>(() => loader.StaticDataGet(CancellationToken.None));

                Assert.Equal("ENG.DA.100002", (await tls).MessageId);
                Assert.Equal("ENG.DA.100004", (await name).MessageId);
                Assert.Equal("ENG.DA.100007", (await data).MessageId);
                var timedOut = await timeout;
                Assert.Equal("ENG.DA.100003", timedOut.MessageId);
                // The fault also carries the request URI; its authority must equal the stalled
                // listener's host and port, which ties the timeout to the authentication domain.
                Assert.Equal(domains.Domains[DomainCategory.Authentication], timedOut.Uri.Authority);
            }

            silent.Stop();
            plain.Stop();
        }

        [Fact]
        public void DomainProviderPicksTheListByCategoryAndConnectionState()
        {
            var backend = TestBackend.Domain;
            var port = TestBackend.Backend.Port;
            var status = new ConnectionStatus();
            var provider = new DomainProvider(status);

            Assert.Equal(new[] { backend }, provider.DomainsGet(DomainCategory.Authentication));
            Assert.Equal(new[] { backend }, provider.DomainsGet(DomainCategory.AccountNotification));
            Assert.Equal(new[] { backend, $"127.0.0.2:{port}" }, provider.DomainsGet(DomainCategory.Ip));
            Assert.Equal(new[] { backend }, provider.DomainsGet(DomainCategory.StaticData));

            status.IsConnected = true;
            Assert.Equal(new[] { backend }, provider.DomainsGet(DomainCategory.AccountNotification));
            Assert.Equal(new[] { backend }, provider.DomainsGet(DomainCategory.Ip));
            Assert.Equal(new[] { $"127.0.0.3:{port}" }, provider.DomainsGet(DomainCategory.StaticData));
        }
    }
}
