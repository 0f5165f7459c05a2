/*
 * Plays the native host for an in-process EntryPoint. The four provider properties all return this
 * object, the query methods return fixed values, and every event, message, log and state callback
 * becomes one text line through LineRecorder.Add. Tests can then wait for a line or compare the
 * sequence. Lines start with "event", "message", "log", "diagnostics" or "state", followed by the
 * callback name or severity and the values it was given.
 */
using System.Linq;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.Util.Logging;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using UpdateInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.UpdateInfo;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// The native side of an in-process EntryPoint: answers the host queries and records every
    /// call as one line, in the stand-in host's format.
    /// </summary>
    internal class RecordingInterop : LineRecorder, IInteropProvider, IInteropGet, IInteropSendEvent, IInteropSendMessage, IInteropSendState
    {
        /// <summary>
        /// Because all four views are one instance, calls through any of them go into a single
        /// recorder in the order they arrive.
        /// </summary>
        public IInteropGet NativeGet => this;
        public IInteropSendEvent NativeSendEvent => this;
        public IInteropSendMessage NativeSendMessage => this;
        public IInteropSendState NativeSendState => this;

        /// <summary>
        /// Only these two bundle keys have an answer; any other key gives null.
        /// </summary>
        public string BundleInfo(string key) => key == "CFBundleShortVersionString" ? "3.1.0" : key == "CFBundleName" ? "IXRIRA! Pro VPN" : null;
        /// <summary>
        /// Returns an empty array rather than null, so the engine sees no command-line arguments.
        /// </summary>
        public string[] ProcessInfoArguments() => new string[0];
        public string ResourcePath(string fileName, string subPath) => null;
        public string UserLibraryPath() => null;
        public string SystemArchitecture() => "x86_64";
        public string OSVersion() => "10.15.7";

        /// <summary>
        /// Only the message is recorded; the stack trace is dropped.
        /// </summary>
        public void EngineUnhandledException(string message, string stackTrace) => Add($"event EngineUnhandledException {message}");
        public void UpdateInfoChanged(UpdateInfo info) => Add($"event UpdateInfoChanged version={info.Version}");
        /// <summary>
        /// A null info is written as "null". A missing account gives an empty user value, because
        /// interpolating null writes nothing.
        /// </summary>
        public void UserProfileInfoChanged(UserProfileInfo info) => Add("event UserProfileInfoChanged " + (info == null ? "null" : $"status={info.Status} user={info.UserAccount?.Username}"));
        public void EngineClearedUsername() => Add("event EngineClearedUsername");
        public void EngineClearedPassword() => Add("event EngineClearedPassword");
        public void BillingInfoChanged(BillingInfo info) => Add("event BillingInfoChanged " + (info == null ? "null" : $"type={info.NotificationType}"));
        public void OriginalIpInfoChanged(IpInfo info) => Add("event OriginalIpInfoChanged " + (info == null ? "null" : $"ip={info.IpAddress} country={info.Country}"));
        public void VpnIpInfoChanged(IpInfo info) => Add("event VpnIpInfoChanged " + (info == null ? "null" : $"ip={info.IpAddress}"));
        public void ServersChanged() => Add("event ServersChanged");
        public void SelectedServerChanged(ServerAggregate server) => Add("event SelectedServerChanged " + (server?.Id ?? "null"));
        public void PreferredServerChanged(ServerAggregationInfo info) => Add("event PreferredServerChanged " + (info == null ? "null" : $"country={info.Country?.Id} city={info.City?.Id}"));
        /// <summary>
        /// Server ids are joined with "; ", and an empty array gives "[]".
        /// </summary>
        public void FavouriteServersChanged(ServerAggregate[] servers) => Add("event FavouriteServersChanged [" + string.Join("; ", servers.Select(x => x.Id)) + "]");

        /// <summary>
        /// The content is written through its string form.
        /// </summary>
        public void AuthenticatingStateError(MessageContentWrapper content) => Add("message AuthenticatingStateError " + content);
        public void LoadingFailedStateError(MessageContentWrapper content) => Add("message LoadingFailedStateError " + content);
        public void ConnectingStateError(MessageContentWrapper content) => Add("message ConnectingStateError " + content);
        public void ConnectedStateError(MessageContentWrapper content) => Add("message ConnectedStateError " + content);
        /// <summary>
        /// A missing message id is written as "-", so Log(Info, "ENG.VPN", "text") records "log
        /// Info ENG.VPN - text".
        /// </summary>
        public void Log(Severity severity, string category, string message, string messageId = null) => Add($"log {severity} {category} {messageId ?? "-"} {message}");
        /// <summary>
        /// Unlike log lines, diagnostics lines leave out the severity.
        /// </summary>
        public void DiagnosticsLog(Severity severity, string category, string message, string messageId = null) => Add($"diagnostics {category} {messageId ?? "-"} {message}");

        public void StateInitializing(bool entered) => State("Initializing", entered);
        public void StateAuthenticationRequired(bool entered) => State("AuthenticationRequired", entered);
        public void StateAuthenticating(bool entered) => State("Authenticating", entered);
        public void StateLoading(bool entered) => State("Loading", entered);
        public void StateLoadingFailed(bool entered) => State("LoadingFailed", entered);
        public void StateNotifying(bool entered) => State("Notifying", entered);
        public void StateDisconnected(bool entered) => State("Disconnected", entered);
        public void StateServerSelecting(bool entered) => State("ServerSelecting", entered);
        public void StateConnecting(bool entered) => State("Connecting", entered);
        public void StateConnected(bool entered) => State("Connected", entered);
        public void StateDisconnecting(bool entered) => State("Disconnecting", entered);
        /// <summary>
        /// Cancelling has no entered or exited flag, so its line is just "state Cancelling".
        /// </summary>
        public void StateCancelling() => Add("state Cancelling");

        /// <summary>
        /// For example, StateConnected(false) records "state Connected exited".
        /// </summary>
        private void State(string state, bool entered) => Add($"state {state} {(entered ? "entered" : "exited")}");
    }
}
