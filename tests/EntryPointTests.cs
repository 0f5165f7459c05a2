/*
 * Drives the EntryPoint through its public commands in process and checks the lines its recording
 * native side writes: state entries and exits, events and messages. xUnit makes a new instance for
 * each test, so each one gets a fresh RecordingInterop, SettingsProvider and EntryPoint, and
 * Dispose terminates the engine. The backend is one shared static, so the constructor marks the
 * paid account before each test, and tests that stop it restart it on the same port in a finally
 * block. Each wait returns the index of its matching line, and passing that index as the start of
 * the next wait checks the lines came in order.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer;
using Xunit;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// The jobs of EntryPoint in process, with a recording native side and the stand-in backend.
    /// The backend's users: alice, carol (not paid), bob (marked paid here), dave (disabled).
    /// </summary>
    public class EntryPointTests : IDisposable
    {
        private readonly RecordingInterop _interop = new RecordingInterop();
        private readonly SettingsProvider _settings = new SettingsProvider();
        private readonly EntryPoint _entryPoint;

        public EntryPointTests()
        {
            // Runs before every test because the backend is shared and the mark must hold
            // whichever test ran first.
            TestBackend.Backend.AccountPaidMark("bob");
            _entryPoint = new EntryPoint(_settings, new VpnClientEngineOptions(), "en-US", _interop);
        }

        public void Dispose()
        {
            // Terminates even in tests that never called Initialize, and in the auto-login test,
            // which builds a second entry point beside this one.
            _entryPoint.Terminate();
        }

        /// <summary>
        /// Builds the SecureString one character at a time; an empty text gives an empty
        /// SecureString.
        /// </summary>
        internal static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var character in text)
                secure.AppendChar(character);
            return secure;
        }

        /// <summary>
        /// Logs in from the login state and waits for the state that follows authentication;
        /// returns the index of the first line after the login began.
        /// </summary>
        private int Login(string username, string password, string nextState, bool autoLogin = false)
        {
            // Taken before Authenticate so no line the login writes falls before the search start.
            var start = _interop.Lines.Length;
            _entryPoint.Authenticate(username, Secure(password), autoLogin);
            // The next state is searched only after Authenticating has exited; for
            // AuthenticationRequired this skips its entry from before the login, which would
            // otherwise match at once.
            _interop.WaitFor($"state {nextState} entered", _interop.WaitFor("state Authenticating exited", start));
            return start;
        }

        [Fact]
        public void FailedLoginsShowTheirMessagesAndReturnToTheLoginState()
        {
            _entryPoint.Initialize();

            var start = Login("alice", "wrong", "AuthenticationRequired");
            var message = _interop.WaitFor("message AuthenticatingStateError", start);
            // A wrong password gives the ChangePassword action together with the
            // invalid-credentials title and text.
            Assert.Contains("messageAction: ChangePassword; Title: Invalid username or password; Text: The username or password you entered is not correct.", _interop.Lines[message]);

            start = Login("dave", "dave-secret", "AuthenticationRequired");
            Assert.Contains("Title: Account disabled", _interop.Lines[_interop.WaitFor("message AuthenticatingStateError", start)]);

            // Five failed logins under the same unknown name; the sixth gets the too-many-attempts
            // title instead of the invalid-credentials one.
            for (var attempt = 0; attempt < 5; attempt++)
                Login("mallory", "guess" + attempt, "AuthenticationRequired");
            start = Login("mallory", "guess", "AuthenticationRequired");
            Assert.Contains("Title: Too many attempts", _interop.Lines[_interop.WaitFor("message AuthenticatingStateError", start)]);
        }

        [Fact]
        public void UnpaidLoginNotifiesAndReturnsToTheLoginState()
        {
            _entryPoint.Initialize();

            // The unpaid account passes authentication but goes to Notifying, and the profile and
            // billing events both report it as expired.
            var start = Login("carol", "carol-secret", "Notifying");
            _interop.WaitFor("event UserProfileInfoChanged status=SubscriptionExpired user=carol");
            _interop.WaitFor("event BillingInfoChanged type=AccountExpired");
            // With true the engine returns to the login state and writes no message line after the
            // login began.
            _entryPoint.FinishNotifying(true);
            var login = _interop.WaitFor("state AuthenticationRequired entered", start);
            Assert.DoesNotContain(_interop.Lines.Skip(start), line => line.StartsWith("message"));

            start = Login("carol", "carol-secret", "Notifying");
            // With false it instead shows an error with the Renew action before returning to the
            // login state.
            _entryPoint.FinishNotifying(false);
            var message = _interop.WaitFor("message AuthenticatingStateError", start);
            Assert.Contains("messageAction: Renew; Title: Subscription expired", _interop.Lines[message]);
            _interop.WaitFor("state AuthenticationRequired entered", message);
        }

        [Fact]
        public void PaidLoginLoadsTheServersAndTheUpdate()
        {
            _entryPoint.Initialize();

            // The paid account goes on to Loading, and the server list and the update info both
            // arrive before Disconnected is entered.
            var start = Login("bob", "bob-secret", "Loading");
            _interop.WaitFor("event UserProfileInfoChanged status=Success user=bob");
            _interop.WaitFor("event BillingInfoChanged type=None");
            _interop.WaitFor("event ServersChanged", start);
            _interop.WaitFor("event UpdateInfoChanged version=3.2.0", start);
            _interop.WaitFor("state Disconnected entered", start);

            // Names are compared in this exact order; a city name joins country and city, as in
            // "Germany, Frankfurt am Main".
            Assert.Equal(new[] { "Germany", "United Kingdom", "USA, New York" }, _entryPoint.ServerCountries().Select(x => x.Name));
            Assert.Equal(new[] { "Germany, Frankfurt am Main", "United Kingdom, London", "USA, New York, New York" },
                _entryPoint.ServerCities().Select(x => x.Name));
        }

        [Fact]
        public void InitializeLogsInWithTheSavedCredentials()
        {
            // Uses its own interop and settings because the saved credentials must be in place
            // before the EntryPoint is built; the instance from the class constructor stays unused
            // here and is terminated in Dispose.
            var interop = new RecordingInterop();
            var settings = new SettingsProvider { Username = "carol", Password = Secure("carol-secret"), AutoLoginEnabled = true };
            var entryPoint = new EntryPoint(settings, new VpnClientEngineOptions(), "en-US", interop);
            try
            {
                entryPoint.Initialize();
                // Auto-login still enters the login state first and only then starts
                // authenticating.
                var authenticating = interop.WaitFor("state Authenticating entered", interop.WaitFor("state AuthenticationRequired entered"));
                interop.WaitFor("event UserProfileInfoChanged status=SubscriptionExpired user=carol", authenticating);
                interop.WaitFor("state Notifying entered", authenticating);
            }
            finally
            {
                entryPoint.Terminate();
            }
        }

        [Fact]
        public void LoadingFailsWithoutTheBackendAndCanBeRetriedOrCancelled()
        {
            var backend = TestBackend.Backend;
            // A listener that accepts but never answers, bound later to the backend's port once
            // the backend has stopped; ReuseAddress lets it bind while the old socket may still
            // hold the port.
            var silent = new TcpListener(IPAddress.Loopback, backend.Port);
            silent.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // Stops the backend right after the profile event, so authentication succeeds and the
            // loading that follows fails.
            _interop.LineAdded += line =>
            {
                if (line == "event UserProfileInfoChanged status=Success user=bob")
                    backend.Stop();
            };
            _entryPoint.Initialize();
            try
            {
                var start = Login("bob", "bob-secret", "Loading");
                var message = _interop.WaitFor("message LoadingFailedStateError", start);
                Assert.Contains("messageAction: Retry; Title: Connection problem", _interop.Lines[message]);
                // A failed load shows a Retry message and stays in LoadingFailed.
                _interop.WaitFor("state LoadingFailed entered", start);

                // A backend that never answers keeps the next loading going until it is cancelled.
                silent.Start();
                // With the silent listener on the port the retried load hangs, so only the cancel
                // ends it, this time with the Cancelled title.
                _entryPoint.RetryLoading();
                var loading = _interop.WaitFor("state Loading entered", message);
                _entryPoint.CancelLoading();
                message = _interop.WaitFor("message LoadingFailedStateError", loading);
                Assert.Contains("messageAction: Retry; Title: Cancelled", _interop.Lines[message]);
                _interop.WaitFor("state LoadingFailed entered", loading);
                // Frees the port for the backend; the next retry then completes and reaches
                // Disconnected.
                silent.Stop();

                backend.Start(backend.Port);
                _entryPoint.RetryLoading();
                _interop.WaitFor("state Disconnected entered", message);
            }
            finally
            {
                // Restores the listener and the backend for the other tests whatever failed above;
                // stopping a TcpListener that is already stopped is harmless.
                silent.Stop();
                backend.Start(backend.Port);
            }
        }

        [Fact]
        public void AuthenticationCanBeRetriedWhenTheBackendIsBackAndCancelled()
        {
            var backend = TestBackend.Backend;
            var silent = new TcpListener(IPAddress.Loopback, backend.Port);
            silent.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _entryPoint.Initialize();
            // Stopped after Initialize, so the first login below gets a connection problem and
            // returns to the login state.
            backend.Stop();
            try
            {
                var start = Login("carol", "carol-secret", "AuthenticationRequired");
                Assert.Contains("messageAction: Retry; Title: Connection problem", _interop.Lines[_interop.WaitFor("message AuthenticatingStateError", start)]);

                backend.Start(backend.Port);
                start = _interop.Lines.Length;
                // Takes no credentials: it repeats the failed login, which now reaches the backend
                // and goes to Notifying as the unpaid account.
                _entryPoint.RetryAuthentication();
                _interop.WaitFor("event UserProfileInfoChanged status=SubscriptionExpired user=carol", start);
                _interop.WaitFor("state Notifying entered", start);
                _entryPoint.FinishNotifying(true);
                _interop.WaitFor("state AuthenticationRequired entered", start);

                // A backend that never answers keeps the login going until it is cancelled.
                backend.Stop();
                silent.Start();
                start = _interop.Lines.Length;
                // Called directly rather than through Login, because that helper would block until
                // Authenticating exits, which only the cancel below brings about.
                _entryPoint.Authenticate("carol", Secure("carol-secret"), false);
                _interop.WaitFor("state Authenticating entered", start);
                _entryPoint.CancelAuthentication();
                _interop.WaitFor("state AuthenticationRequired entered", start);
                // The cancelled login must not report any profile status.
                Assert.DoesNotContain(_interop.Lines.Skip(start), line => line.StartsWith("event UserProfileInfoChanged status"));
            }
            finally
            {
                silent.Stop();
                backend.Start(backend.Port);
            }
        }

        [Fact]
        public void LogoutFromDisconnectedClearsTheCredentials()
        {
            _entryPoint.Initialize();

            // With auto-login on, logout clears only the password and the saved username stays.
            Login("bob", "bob-secret", "Loading", autoLogin: true);
            var disconnected = _interop.WaitFor("state Disconnected entered");
            _entryPoint.Logout();
            _interop.WaitFor("state AuthenticationRequired entered", _interop.WaitFor("event EngineClearedPassword", disconnected));
            Assert.DoesNotContain("event EngineClearedUsername", _interop.Lines.Skip(disconnected));
            Assert.Equal("bob", _settings.Username);
            Assert.Null(_settings.Password);

            Login("bob", "bob-secret", "Loading");
            // Searching from one past the first Disconnected entry makes this match the new
            // login's entry.
            disconnected = _interop.WaitFor("state Disconnected entered", disconnected + 1);
            _entryPoint.Logout();
            // Without auto-login, logout clears the username as well.
            _interop.WaitFor("state AuthenticationRequired entered", _interop.WaitFor("event EngineClearedUsername", disconnected));
            Assert.Null(_settings.Username);
        }

        [Fact]
        public void ServersCanBeChosenAndMadeFavourites()
        {
            _entryPoint.Initialize();
            // Nothing is selected before a login has loaded the servers.
            Assert.Null(_entryPoint.SelectedServer());

            var start = Login("bob", "bob-secret", "Loading");
            _interop.WaitFor("state Disconnected entered", start);
            // The city nearest to the client is selected by default; nothing is preferred before a connect.
            Assert.Equal("Germany, Frankfurt am Main", _entryPoint.SelectedServer().Id);
            Assert.Null(_entryPoint.ServerPreferred());

            start = _interop.Lines.Length;
            // Favourites take a country id; a second toggle removes it, and each change is written
            // to the settings at once.
            _entryPoint.ToggleFavourite("United Kingdom");
            _interop.WaitFor("event FavouriteServersChanged [United Kingdom]", start);
            Assert.Equal(new[] { "United Kingdom" }, _entryPoint.ServerFavourites().Select(x => x.Id));
            Assert.Equal(new[] { "United Kingdom" }, _settings.ServerFavoritesServerIds);
            _entryPoint.ToggleFavourite("United Kingdom");
            _interop.WaitFor("event FavouriteServersChanged []", start);
            Assert.Empty(_settings.ServerFavoritesServerIds);

            // The setter overload takes a city id, raises SelectedServerChanged and saves the id
            // in the settings.
            _entryPoint.SelectedServer("USA, New York, New York");
            _interop.WaitFor("event SelectedServerChanged USA, New York, New York", start);
            Assert.Equal("USA, New York, New York", _entryPoint.SelectedServer().Id);
            Assert.Equal("USA, New York, New York", _settings.ServerSelectedId);
        }

        [Fact]
        public void NetworkLossClearsTheOriginalIpInfoAndItsReturnRefreshesIt()
        {
            _entryPoint.Initialize();
            var start = Login("bob", "bob-secret", "Loading");
            start = _interop.WaitFor("state Disconnected entered", start);

            _entryPoint.NetworkStatusChanged(false);
            start = _interop.WaitFor("event OriginalIpInfoChanged null", start);
            _entryPoint.NetworkStatusChanged(true);
            start = _interop.WaitFor("event OriginalIpInfoChanged ip=127.0.0.1 country=Germany", start);

            // A loss while the IP info is still being fetched leaves it unknown.
            _entryPoint.NetworkStatusChanged(false);
            start = _interop.WaitFor("event OriginalIpInfoChanged null", start);
            // The network returns and is lost again straight away, so the fetch started by its
            // return is still running when the loss arrives; the first diagnostics line after that
            // must not carry the code 000002.
            _entryPoint.NetworkStatusChanged(true);
            _entryPoint.NetworkStatusChanged(false);
            var fetched = _interop.WaitFor(" ENG.DIAG ", start);
            Assert.DoesNotContain("ENG.DIAG 000002", _interop.Lines[fetched]);
        }
    }
}
