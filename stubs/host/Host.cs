// Stand-in for the native macOS app (Cocoa UI that embeds Mono and runs OpenVPN), which can't be
// had. It does the app's part and no more: it builds SettingsProvider, VpnClientEngineOptions and
// EntryPoint through the public constructor, answers the NativeGet calls, prints one line for every
// event, state, message and log call it receives, and runs one typed command per EntryPoint job.
// It makes no tunnel: on Connect it reports ConnectionInitiated then Connected from another thread
// (in manual mode it reports nothing), after every Disconnect it reports Disconnected, and "report"
// sends any other condition by hand.
// The C launcher (launcher.c) registers the internal calls and forwards them to the classes below.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util.Cryptography;
using Nornevik.Util.Logging;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using UpdateInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.UpdateInfo;

namespace StandInHost
{
    internal static class Program
    {
        private static readonly string SettingsPath =
            Path.ChangeExtension(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, ".settings");

        internal static void Print(string line)
        {
            Console.Out.WriteLine(line.Replace("\r", "").Replace("\n", " | "));
        }

        private static int Main()
        {
            var settings = SettingsLoad();
            var entryPoint = new EntryPoint(settings, new VpnClientEngineOptions(), "en-US");
            var terminated = false;
            Print("ready");

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 2);
                var command = words[0];
                var argument = words.Length > 1 ? words[1].Trim() : "";
                if (command == "quit")
                    break;
                try
                {
                    Execute(entryPoint, command, argument);
                    terminated |= command == "terminate";
                    Print("done " + command);
                }
                catch (Exception exception)
                {
                    Print($"error {command}: {exception.GetBaseException().Message}");
                }
            }

            if (!terminated)
                entryPoint.Terminate();
            SettingsSave(settings);
            Print("bye");
            return 0;
        }

        private static void Execute(EntryPoint entryPoint, string command, string argument)
        {
            switch (command)
            {
                case "": break;
                case "init": entryPoint.Initialize(); break;
                case "terminate": entryPoint.Terminate(); break;
                case "login":
                    var parts = argument.Split(' ');
                    entryPoint.Authenticate(parts[0], Secure(parts.ElementAtOrDefault(1) ?? ""), parts.ElementAtOrDefault(2) == "auto");
                    break;
                case "retry-auth": entryPoint.RetryAuthentication(); break;
                case "cancel-auth": entryPoint.CancelAuthentication(); break;
                case "retry-loading": entryPoint.RetryLoading(); break;
                case "cancel-loading": entryPoint.CancelLoading(); break;
                case "logout": entryPoint.Logout(); break;
                case "finish-notifying": entryPoint.FinishNotifying(argument == "banner"); break;
                case "network": entryPoint.NetworkStatusChanged(argument == "on"); break;
                case "countries": Print("countries: " + Names(entryPoint.ServerCountries())); break;
                case "cities": Print("cities: " + Names(entryPoint.ServerCities())); break;
                case "favourites": Print("favourites: " + Names(entryPoint.ServerFavourites())); break;
                case "preferred": Print("preferred: " + Text(entryPoint.ServerPreferred())); break;
                case "selected": Print("selected: " + (entryPoint.SelectedServer()?.Id ?? "null")); break;
                case "select": entryPoint.SelectedServer(argument); break;
                case "favourite": entryPoint.ToggleFavourite(argument); break;
                case "connect": entryPoint.VpnConnect((SelectionMode)Enum.Parse(typeof(SelectionMode), argument, true)); break;
                case "disconnect": entryPoint.VpnDisconnect(); break;
                case "manual": NativeSendVpn.Manual = argument != "off"; break;
                case "report":
                    var condition = argument.Split(new[] { ' ' }, 2);
                    NativeSendVpn.Report((VpnClientCondition)Enum.Parse(typeof(VpnClientCondition), condition[0], true), condition.ElementAtOrDefault(1));
                    break;
                default:
                    Print("commands: init, login USER PASSWORD [auto], retry-auth, cancel-auth, retry-loading, cancel-loading, " +
                          "logout, finish-notifying [banner], network on|off, countries, cities, favourites, preferred, selected, " +
                          "select ID, favourite ID, connect None|Privacy|Location|AntiCensorship, disconnect, " +
                          "manual [on|off], report CONDITION [REASON], terminate, quit");
                    break;
            }
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var character in text)
                secure.AppendChar(character);
            return secure;
        }

        internal static string Names(ServerAggregate[] servers)
        {
            return servers == null ? "null" : "[" + string.Join("; ", servers.Select(x => x.Id)) + "]";
        }

        internal static string Text(ServerAggregationInfo info)
        {
            return info == null ? "null" : $"country={info.Country?.Id ?? "null"} city={info.City?.Id ?? "null"}";
        }

        /// <summary>
        /// The app keeps its preferences between runs; this stand-in keeps them in a file beside
        /// its configuration file.
        /// </summary>
        private static SettingsProvider SettingsLoad()
        {
            var settings = new SettingsProvider();
            if (!File.Exists(SettingsPath))
                return settings;

            var values = File.ReadAllLines(SettingsPath).Select(x => x.Split(new[] { '=' }, 2)).ToDictionary(x => x[0], x => x[1]);
            settings.Username = values["Username"] == "" ? null : values["Username"];
            settings.Password = values["Password"] == "" ? null : Secure(values["Password"]);
            settings.AutoLoginEnabled = values["AutoLoginEnabled"] == "True";
            settings.ServerSelectedId = values["ServerSelectedId"] == "" ? null : values["ServerSelectedId"];
            settings.ServerFavoritesServerIds = values["ServerFavoritesServerIds"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            settings.VpnClientSelectedId = values["VpnClientSelectedId"] == "" ? null : values["VpnClientSelectedId"];
            return settings;
        }

        private static void SettingsSave(SettingsProvider settings)
        {
            File.WriteAllLines(SettingsPath, new[]
            {
                "Username=" + settings.Username,
                "Password=" + settings.Password.ToUnsecureString(),
                "AutoLoginEnabled=" + settings.AutoLoginEnabled,
                "ServerSelectedId=" + settings.ServerSelectedId,
                "ServerFavoritesServerIds=" + string.Join("|", settings.ServerFavoritesServerIds ?? new string[0]),
                "VpnClientSelectedId=" + settings.VpnClientSelectedId
            });
        }
    }

    internal static class NativeGet
    {
        internal static string BundleInfo(string key)
        {
            // Gives fixed values for these two keys and null for every other key, while the app
            // reads each key from its bundle's Info.plist.
            return key == "CFBundleShortVersionString" ? "3.1.0" : key == "CFBundleName" ? "IXRIRA! Pro VPN" : null;
        }

        internal static string[] ProcessInfoArguments() => Environment.GetCommandLineArgs();

        /// <summary>
        /// Gives null for every file and subpath, as a bundle lookup does only for a resource the
        /// bundle lacks, so the engine finds no bundled resource.
        /// </summary>
        internal static string ResourcePath(string fileName, string subPath) => null;

        internal static string UserLibraryPath() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library");

        internal static string SystemArchitecture() => RuntimeInformation.OSArchitecture == Architecture.Arm64 ? "arm64" : "x86_64";

        internal static string OSVersion() => Environment.OSVersion.Version.ToString();
    }

    internal static class NativeSendEvent
    {
        internal static void EngineUnhandledException(string message, string stackTrace)
        {
            Program.Print($"event EngineUnhandledException {message} at {stackTrace}");
            Console.Out.Flush();
        }

        internal static void UpdateInfoChanged(UpdateInfo info) =>
            Program.Print($"event UpdateInfoChanged version={info.Version} download={info.DownloadUrl} changelog={info.ChangelogUrl}");

        internal static void UserProfileInfoChanged(UserProfileInfo info) =>
            Program.Print("event UserProfileInfoChanged " + (info == null ? "null" :
                $"status={info.Status} user={info.UserAccount?.Username} email={info.UserAccount?.Email} plan={info.UserAccount?.PlanName} expires={info.UserAccount?.Expires:yyyy-MM-dd}"));

        internal static void EngineClearedUsername() => Program.Print("event EngineClearedUsername");

        internal static void EngineClearedPassword() => Program.Print("event EngineClearedPassword");

        internal static void BillingInfoChanged(BillingInfo info) =>
            Program.Print("event BillingInfoChanged " + (info == null ? "null" :
                $"type={info.NotificationType} text={info.Text} target={info.TargetUrl} error={info.Error}"));

        internal static void OriginalIpInfoChanged(IpInfo info) => Program.Print("event OriginalIpInfoChanged " + Text(info));

        internal static void VpnIpInfoChanged(IpInfo info) => Program.Print("event VpnIpInfoChanged " + Text(info));

        internal static void ServersChanged() => Program.Print("event ServersChanged");

        internal static void SelectedServerChanged(ServerAggregate server) => Program.Print("event SelectedServerChanged " + (server?.Id ?? "null"));

        internal static void PreferredServerChanged(ServerAggregationInfo info) => Program.Print("event PreferredServerChanged " + Program.Text(info));

        internal static void FavouriteServersChanged(ServerAggregate[] servers) => Program.Print("event FavouriteServersChanged " + Program.Names(servers));

        private static string Text(IpInfo info)
        {
            return info == null ? "null" : $"ip={info.IpAddress} country={info.Country} city={info.City} code={info.CountryCode}";
        }
    }

    internal static class NativeSendMessage
    {
        internal static void AuthenticatingStateError(MessageContentWrapper content) => Print("AuthenticatingStateError", content);

        internal static void LoadingFailedStateError(MessageContentWrapper content) => Print("LoadingFailedStateError", content);

        internal static void ConnectingStateError(MessageContentWrapper content) => Print("ConnectingStateError", content);

        internal static void ConnectedStateError(MessageContentWrapper content) => Print("ConnectedStateError", content);

        internal static void Log(Severity severity, string category, string message, string messageId) =>
            Program.Print($"log {severity} {category} {messageId ?? "-"} {message}");

        internal static void DiagnosticsLog(string category, string message, string messageId) =>
            Program.Print($"diagnostics {category} {messageId ?? "-"} {message}");

        private static void Print(string name, MessageContentWrapper content) =>
            Program.Print($"message {name} action={content.MessageAction} title={content.Title} text={content.Text} info={content.Information} help={content.HelpUri}");
    }

    internal static class NativeSendState
    {
        internal static void StateInitializing(bool entered) => Print("Initializing", entered);
        internal static void StateAuthenticationRequired(bool entered) => Print("AuthenticationRequired", entered);
        internal static void StateAuthenticating(bool entered) => Print("Authenticating", entered);
        internal static void StateLoading(bool entered) => Print("Loading", entered);
        internal static void StateLoadingFailed(bool entered) => Print("LoadingFailed", entered);
        internal static void StateNotifying(bool entered) => Print("Notifying", entered);
        internal static void StateDisconnected(bool entered) => Print("Disconnected", entered);
        internal static void StateServerSelecting(bool entered) => Print("ServerSelecting", entered);
        internal static void StateConnecting(bool entered) => Print("Connecting", entered);
        internal static void StateConnected(bool entered) => Print("Connected", entered);
        internal static void StateDisconnecting(bool entered) => Print("Disconnecting", entered);
        internal static void StateCancelling() => Program.Print("state Cancelling");

        private static void Print(string state, bool entered) => Program.Print($"state {state} {(entered ? "entered" : "exited")}");
    }

    internal static class NativeSendVpn
    {
        private static IVpnClientProcessInterop _client;

        internal static bool Manual;

        internal static void Connect(IVpnClientProcessInterop client, IVpnEndPoint endpoint, string protocol, string configuration)
        {
            _client = client;
            Program.Print($"vpn Connect ip={endpoint.IpAddress} tcp={endpoint.PortTcp} udp={endpoint.PortUdp} protocol={protocol} " +
                          $"user={client.Username} password={new string('*', client.Password.Length)} configuration={configuration.Split('\n').Length} lines");
            if (!Manual)
            {
                Task.Run(() =>
                {
                    Report(VpnClientCondition.ConnectionInitiated, null);
                    Report(VpnClientCondition.Connected, null);
                });
            }
        }

        internal static void CancelConnecting() => Program.Print("vpn CancelConnecting");

        internal static void Disconnect()
        {
            Program.Print("vpn Disconnect");
            Task.Run(() => Report(VpnClientCondition.Disconnected, null));
        }

        internal static void Report(VpnClientCondition condition, string reason)
        {
            Program.Print($"vpn report {condition}");
            _client.ReportClientCondition(condition, reason);
        }
    }
}
