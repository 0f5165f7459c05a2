/*
 * Runs the host process end to end: each test starts its own host, sends text commands and waits,
 * in order, for its state, event, message, vpn and log lines. LoggedIn marks the paid account and
 * brings a host to Disconnected. Connect sends a connect command in one selection mode and checks
 * the VPN connect line that results. The tests cover reaching the login state, an escaping engine
 * exception ending the host, connecting in each mode, failures and cancels while connecting, and a
 * drop, a server change and a logout while connected.
 */
using System.Linq;
using Xunit;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    public class HostTests
    {
        [Fact]
        public void InitBringsTheEngineToTheLoginStateAndSendsTheIpInfo()
        {
            using (var host = new HostProcess())
            {
                host.Send("init");
                var entered = host.WaitFor("state Initializing entered");
                // Each wait starts from the line found before, so Initializing must be entered,
                // then exited, then the login state entered, and only after that are both IP info
                // events looked for.
                var exited = host.WaitFor("state Initializing exited", entered);
                var login = host.WaitFor("state AuthenticationRequired entered", exited);
                host.WaitFor("event OriginalIpInfoChanged", login);
                host.WaitFor("event VpnIpInfoChanged", login);
                host.Send("quit");
                // The host answers quit with bye; Dispose then finds it exited and sends nothing
                // more.
                host.WaitFor("bye");
            }
        }

        [Fact]
        public void AnExceptionThatEscapesTheEngineReachesTheHost()
        {
            using (var host = new HostProcess())
            {
                host.Send("init");
                host.WaitFor("state AuthenticationRequired entered");
                // The login state has no cancel, so the state machine's event handling throws.
                host.Send("cancel-loading");
                // The text is .NET's default message for an exception created without one; the
                // host reports it as an EngineUnhandledException event and then exits, which
                // HasExited waits for.
                host.WaitFor("event EngineUnhandledException Exception of type 'Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.EventNotSupportedException' was thrown.");
                Assert.True(host.HasExited);
            }
        }

        /// <summary>
        /// A host at the Disconnected state after the login of bob, whose account the test marks paid.
        /// </summary>
        private static HostProcess LoggedIn()
        {
            // Marked on the shared backend before the host starts, so the login below goes through
            // Loading to Disconnected.
            TestBackend.Backend.AccountPaidMark("bob");
            var host = new HostProcess();
            host.Send("init");
            host.WaitFor("state AuthenticationRequired entered");
            host.Send("login bob bob-secret");
            host.WaitFor("state Disconnected entered");
            return host;
        }

        private static int Connect(HostProcess host, string mode, string ip)
        {
            var start = host.Lines.Length;
            host.Send("connect " + mode);
            // The connect line must come after ServerSelecting was entered for this command; the
            // returned start lets callers search from before the command.
            var connect = host.WaitFor("vpn Connect ip=" + ip, host.WaitFor("state ServerSelecting entered", start));
            // Every mode must give the same ports, protocol, user, masked password and
            // configuration size.
            Assert.Contains("tcp=443 udp=1194 protocol=UDP user=bob password=*********** configuration=16 lines", host.Lines[connect]);
            return start;
        }

        [Fact]
        public void ConnectsInEachSelectionModeAndDisconnects()
        {
            using (var host = LoggedIn())
            {
                var start = Connect(host, "Privacy", "127.0.0.11");
                host.WaitFor("log Trace ENG.HMC - Ping United Kingdom, London (LOC2 S1) (127.0.0.21)", start);
                host.WaitFor("event PreferredServerChanged country=Germany city=Germany, Frankfurt am Main", start);
                start = host.WaitFor("state Connected entered", start);
                host.WaitFor("event VpnIpInfoChanged ip=127.0.0.1", start);
                host.Send("disconnect");
                host.WaitFor("state Disconnected entered", host.WaitFor("vpn Disconnect", start));

                start = Connect(host, "Location", "127.0.0.11");
                host.WaitFor("log Trace ENG.HMC - Ping Germany, Frankfurt am Main (LOC1 S2) (127.0.0.12)", start);
                host.WaitFor("state Connected entered", start);
                host.Send("disconnect");
                host.WaitFor("state Disconnected entered", host.WaitFor("vpn Disconnect", start));

                start = Connect(host, "AntiCensorship", "127.0.0.21");
                host.WaitFor("event PreferredServerChanged country=United Kingdom city=United Kingdom, London", start);
                host.WaitFor("state Connected entered", start);
            }
        }

        [Fact]
        public void CancelAndFailuresWhileConnectingEndDisconnected()
        {
            using (var host = LoggedIn())
            {
                // With manual on sent first, a disconnect while connecting passes through a
                // Cancelling state before Disconnected.
                host.Send("manual on");
                var start = Connect(host, "AntiCensorship", "127.0.0.21");
                host.Send("disconnect");
                host.WaitFor("vpn Disconnect", start);
                host.WaitFor("state Disconnected entered", host.WaitFor("state Cancelling", start));

                start = Connect(host, "AntiCensorship", "127.0.0.21");
                // An authentication failure shows its message and disconnects, then passes through
                // Authenticating again before reaching Disconnected.
                host.Send("report AuthFailed");
                host.WaitFor("message ConnectingStateError action=Default title=VPN authentication failed text=The VPN server did not accept your credentials.", start);
                // After the disconnect, the account is checked again.
                host.WaitFor("state Disconnected entered", host.WaitFor("state Authenticating entered", host.WaitFor("vpn Disconnect", start)));

                start = Connect(host, "AntiCensorship", "127.0.0.21");
                host.Send("report ConnectionFailed");
                host.WaitFor("message ConnectingStateError action=Default title=Connection failed text=The VPN connection could not be established.", start);
                host.WaitFor("state Disconnected entered", host.WaitFor("vpn Disconnect", start));

                start = Connect(host, "AntiCensorship", "127.0.0.21");
                // Initiated then Disconnected gives the text about ending after signing in; the
                // next attempt reports only Disconnected and gets the text about ending before the
                // connection.
                host.Send("report ConnectionInitiated");
                host.Send("report Disconnected");
                host.WaitFor("text=The VPN connection ended right after signing in. Please try again.", start);
                start = host.WaitFor("state Disconnected entered", start);

                // This attempt never reached the server, whatever the one before did.
                start = Connect(host, "AntiCensorship", "127.0.0.21");
                host.Send("report Disconnected");
                host.WaitFor("text=The VPN process ended before the connection was made.", start);
                host.WaitFor("state Disconnected entered", start);
            }
        }

        [Fact]
        public void WhileConnectedADropDisconnectsAnotherServerReconnectsAndLogoutLogsOut()
        {
            using (var host = LoggedIn())
            {
                // The drop comes in the second connection; the first was ended by the user.
                var start = host.WaitFor("state Connected entered", Connect(host, "AntiCensorship", "127.0.0.21"));
                // The first connection is ended by the user so that the drop below happens on a
                // second one, which the count at the end depends on.
                host.Send("disconnect");
                host.WaitFor("state Disconnected entered", start);
                start = Connect(host, "AntiCensorship", "127.0.0.21");
                var drop = host.WaitFor("state Connected entered", start);
                host.Send("report Disconnected");
                // A drop while connected shows Connection lost and ends in Disconnected.
                host.WaitFor("message ConnectedStateError action=Default title=Connection lost", drop);
                start = host.WaitFor("state Disconnected entered", drop);

                start = Connect(host, "Location", "127.0.0.11");
                start = host.WaitFor("state Connected entered", start);
                // Selecting another server while connected disconnects, goes through
                // ServerSelecting again and connects to 127.0.0.21.
                host.Send("select United Kingdom, London");
                host.WaitFor("vpn Connect ip=127.0.0.21", host.WaitFor("state ServerSelecting entered", host.WaitFor("vpn Disconnect", start)));
                start = host.WaitFor("state Connected entered", start);

                host.Send("logout");
                // Logout while connected disconnects the VPN first, clears the password and then
                // returns to the login state.
                host.WaitFor("state AuthenticationRequired entered", host.WaitFor("event EngineClearedPassword", host.WaitFor("vpn Disconnect", start)));
                // Only the client of the dropped connection heard of the drop.
                Assert.Single(host.Lines.Skip(drop), line => line.EndsWith("OpenVpnClient => VpnClient::ConnectionInterrupted."));
            }
        }
    }
}
