/*
 * Built-in table of log messages, keyed by the full dotted ID that MessageManager consults before
 * any repository. Each entry gives a severity and the resource key of its log text. Entries with a
 * MessageContentInfo also give title and text keys, with optional info and help-URL keys, for
 * user-facing content. Entries without one must get their content from an external repository, or
 * MessageContentGet throws. The table is built once, on first use of the class, and cannot change
 * afterwards.
 */
using System.Linq;

using Nornevik.Util.Logging;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	/// <summary>
	/// Each ID splits at its last dot inside MessageInfo, so "ENG.HMC.000012" logs with category
	/// "ENG.HMC" and message ID "000012". The same short ID, such as "000001", recurs under
	/// different categories, which is fine because keys are full IDs. Severity chooses the
	/// LoggerService method, and the Trace entries lose their message ID on the way.
	/// "MSG.GEN.000001" is the ID MessageIdIsNotFoundException reports, so logging that exception
	/// resolves here.
	/// </summary>
	static class MessageRegister
	{
		/// <summary>
		/// ToDictionary throws on a repeated LogEntryId, and MessageInfo throws on a null key or an
		/// ID without a dot. Either failure surfaces as TypeInitializationException on first use of
		/// the class, so each new entry needs a unique, dotted ID. Resource keys are not checked
		/// here; they are read on each log or content call, and a key with no resource yields null
		/// text. The read-only wrapper sits over a dictionary no other code holds, so the table
		/// stays fixed.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyDictionary<string, MessageInfo> Messages { get; }
			= new MessageInfo[]
			{
				new MessageInfo(
					"GUI.Launch.000001",
					Severity.Info,
					"LogStarted"),

				new MessageInfo(
					"GUI.Launch.001001",
					Severity.Info,
					"ModuleVersionGui"),

				new MessageInfo(
					"GUI.Launch.001002",
					Severity.Info,
					"ModuleVersionEngine"),

				new MessageInfo(
					"GUI.Launch.001003",
					Severity.Info,
					"ModuleVersionUtil"),

				new MessageInfo(
					"GUI.Launch.001004",
					Severity.Info,
					"ModuleVersionOpenVpn"),

				new MessageInfo(
					"GUI.Launch.001005",
					Severity.Info,
					"ModuleVersionVpnClient"),

				new MessageInfo(
					"GUI.Launch.001006",
					Severity.Info,
					"ModuleVersionMessages"),

				new MessageInfo(
					"GUI.Launch.000002",
					Severity.Info,
					"OsInfo"),

				new MessageInfo(
					"GUI.Launch.000003",
					Severity.Info,
					"AffiliateTitle"),

				new MessageInfo(
					"GUI.Banner.000001",
					Severity.Error,
					"GUI_Banner_LoadingFailed"),

				new MessageInfo(
					"GUI.Banner.000002",
					Severity.Error,
					"GUI_Banner_ParsingFailed"),

				new MessageInfo(
					"GUI.Logger.000001",
					Severity.Info,
					"GUI_Logger_SessionStart"),

				new MessageInfo(
					"GUI.Logger.000002",
					Severity.Info,
					"GUI_Logger_SessionEnd"),

				new MessageInfo(
					"MSG.GEN.000001",
					Severity.Error,
					"MessageIdIsNotFound"),

				new MessageInfo(
					"ENG.ACC.100000",
					Severity.Info,
					"ENG_ACC_AuthenticationSuccess"),

				new MessageInfo(
					"ENG.ACC.100001",
					Severity.Info,
					"ENG_ACC_UnknownError",
					new MessageContentInfo("ENG_ACC_UnknownError_Title", "ENG_ACC_UnknownError_Text")),

				new MessageInfo(
					"ENG.ACC.100002",
					Severity.Info,
					"ENG_ACC_InvalidCredentials",
					new MessageContentInfo("ENG_ACC_InvalidCredentials_Title", "ENG_ACC_InvalidCredentials_Text")),

				new MessageInfo(
					"ENG.ACC.100003",
					Severity.Info,
					"ENG_ACC_AccountDisabled",
					new MessageContentInfo("ENG_ACC_AccountDisabled_Title", "ENG_ACC_AccountDisabled_Text", null, "ENG_ACC_AccountDisabled_HelpUrl")),

				new MessageInfo(
					"ENG.ACC.100004",
					Severity.Info,
					"ENG_ACC_SubscriptionExpired",
					new MessageContentInfo("ENG_ACC_SubscriptionExpired_Title", "ENG_ACC_SubscriptionExpired_Text")),

				new MessageInfo(
					"ENG.ACC.100005",
					Severity.Info,
					"ENG_ACC_RateLimited",
					new MessageContentInfo("ENG_ACC_RateLimited_Title", "ENG_ACC_RateLimited_Text")),

				new MessageInfo(
					"ENG.DA.000001",
					Severity.Info,
					"ENG_DA_UserAgent"),

				new MessageInfo(
					"ENG.DA.100001",
					Severity.Error,
					"ENG_DA_HttpGeneralError",
					new MessageContentInfo("ENG_DA_HttpGeneralError_Title", "ENG_DA_HttpGeneralError_Text", "ENG_DA_HttpGeneralError_Info", "ENG_DA_HttpGeneralError_HelpUrl")),

				new MessageInfo(
					"ENG.DA.100002",
					Severity.Error,
					"ENG_DA_HttpSslIssue",
					new MessageContentInfo("ENG_DA_HttpSslIssue_Title", "ENG_DA_HttpSslIssue_Text", "ENG_DA_HttpSslIssue_Info", "ENG_DA_HttpSslIssue_HelpUrl")),

				new MessageInfo(
					"ENG.DA.100003",
					Severity.Error,
					"ENG_DA_HttpTimeout",
					new MessageContentInfo("ENG_DA_HttpTimeout_Title", "ENG_DA_HttpTimeout_Text", null, "ENG_DA_HttpTimeout_HelpUrl")),

				new MessageInfo(
					"ENG.DA.100004",
					Severity.Error,
					"ENG_DA_HttpDnsIssue",
					new MessageContentInfo("ENG_DA_HttpDnsIssue_Title", "ENG_DA_HttpDnsIssue_Text", "ENG_DA_HttpDnsIssue_Info", "ENG_DA_HttpDnsIssue_HelpUrl")),

				new MessageInfo(
					"ENG.DA.100005",
					Severity.Error,
					"ENG_DA_HttpProxyIssue",
					new MessageContentInfo("ENG_DA_HttpProxyIssue_Title", "ENG_DA_HttpProxyIssue_Text", "ENG_DA_HttpProxyIssue_Info", "ENG_DA_HttpProxyIssue_HelpUrl")),

				new MessageInfo(
					"ENG.DA.100006",
					Severity.Info,
					"ENG_DA_OperationCancelled",
					new MessageContentInfo("ENG_DA_OperationCancelled_Title", "ENG_DA_OperationCancelled_Text")),

				new MessageInfo(
					"ENG.DA.100007",
					Severity.Error,
					"ENG_DA_DataFormatError",
					new MessageContentInfo("ENG_DA_DataFormatError_Title", "ENG_DA_DataFormatError_Text")),

				new MessageInfo(
					"ENG.DA.100008",
					Severity.Error,
					"ENG_DA_StaticDataLoadError"),

				new MessageInfo(
					"ENG.DA.100009",
					Severity.Error,
					"ENG_DA_HttpBadRequest",
					new MessageContentInfo("ENG_DA_HttpBadRequest_Title", "ENG_DA_HttpBadRequest_Text")),

				new MessageInfo(
					"ENG.DA.100010",
					Severity.Error,
					"ENG_DA_AuthenticateError"),

				new MessageInfo(
					"ENG.VPN.100002",
					Severity.Error,
					"ENG_VPN_VpnDisconnectingProblem",
					new MessageContentInfo("ENG_VPN_VpnDisconnectingProblem_Title", "ENG_VPN_VpnDisconnectingProblem_Text")),

				new MessageInfo(
					"ENG.VPN.100007",
					Severity.Error,
					"ENG_VPN_VpnConnectionLostNonRecoverable",
					new MessageContentInfo("ENG_VPN_VpnConnectionLostNonRecoverable_Title", "ENG_VPN_VpnConnectionLostNonRecoverable_Text")),

				new MessageInfo(
					"ENG.VPN.100008",
					Severity.Info,
					"ENG_VPN_ConnectingCancelRequested"),

				new MessageInfo(
					"ENG.VPN.100009",
					Severity.Info,
					"ENG_VPN_ConnectingCancelled"),

				new MessageInfo(
					"ENG.VPN.100010",
					Severity.Info,
					"ENG_VPN_ConnectionEstablished"),

				new MessageInfo(
					"ENG.VPN.100011",
					Severity.Info,
					"ENG_VPN_DisconnectionCompleted"),

				new MessageInfo(
					"ENG.SM.000001",
					Severity.Trace,
					"ENG_SM_StateEntered"),

				new MessageInfo(
					"ENG.SM.000002",
					Severity.Trace,
					"ENG_SM_StateExited"),

				new MessageInfo(
					"ENG.SM.000003",
					Severity.Trace,
					"ENG_SM_StateEntering"),

				new MessageInfo(
					"ENG.SM.000004",
					Severity.Trace,
					"ENG_SM_StateExiting"),

				new MessageInfo(
					"ENG.SM.000005",
					Severity.Trace,
					"ENG_SM_StateDoesNotSupportEvent"),

				new MessageInfo(
					"ENG.SM.000006",
					Severity.Error,
					"ENG_SM_OperationCancelled"),

				new MessageInfo(
					"ENG.DIAG.000001",
					Severity.Error,
					"ENG_DIAG_IpInfoGetError"),

				new MessageInfo(
					"ENG.DIAG.000002",
					Severity.Info,
					"ENG_DIAG_IpInfoOriginalSet"),

				new MessageInfo(
					"ENG.DIAG.000003",
					Severity.Info,
					"ENG_DIAG_IpInfoOriginalUnset"),

				new MessageInfo(
					"ENG.DIAG.000004",
					Severity.Info,
					"ENG_DIAG_IpInfoVpnSet"),

				new MessageInfo(
					"ENG.DIAG.000005",
					Severity.Info,
					"ENG_DIAG_IpInfoVpnUnset"),

				new MessageInfo(
					"ENG.DIAG.100006",
					Severity.Info,
					"ENG_DIAG_IpInfoRequestCanceled"),

				new MessageInfo(
					"ENG.DIAG.100007",
					Severity.Info,
					"ENG_DIAG_StaticDataUpdatedIpInfoOriginalUnset"),

				new MessageInfo(
					"ENG.HMC.000001",
					Severity.Error,
					"ENG_HMC_ConnectionError",
					new MessageContentInfo("ENG_HMC_ConnectionError_Title", "ENG_HMC_ConnectionError_Text")),

				new MessageInfo(
					"ENG.HMC.000002",
					Severity.Error,
					"ENG_HMC_SpeedTestsOnSomeServersFailed"),

				new MessageInfo(
					"ENG.HMC.000003",
					Severity.Error,
					"ENG_HMC_NetworkError",
					new MessageContentInfo("ENG_HMC_NetworkError_Title", "ENG_HMC_NetworkError_Text")),

				new MessageInfo(
					"ENG.HMC.000004",
					Severity.Info,
					"ENG_HMC_StartingSpeedTest"),

				new MessageInfo(
					"ENG.HMC.000005",
					Severity.Info,
					"ENG_HMC_StartingSpeedTestTargetLocation"),

				new MessageInfo(
					"ENG.HMC.000006",
					Severity.Trace,
					"ENG_HMC_TestServer"),

				new MessageInfo(
					"ENG.HMC.000007",
					Severity.Trace,
					"ENG_HMC_TestResultPing"),

				new MessageInfo(
					"ENG.HMC.000008",
					Severity.Trace,
					"ENG_HMC_TestResultDownload"),

				new MessageInfo(
					"ENG.HMC.000009",
					Severity.Trace,
					"ENG_HMC_TestResultUpload"),

				new MessageInfo(
					"ENG.HMC.000010",
					Severity.Trace,
					"ENG_HMC_TestResultScore"),

				new MessageInfo(
					"ENG.HMC.000011",
					Severity.Info,
					"ENG_HMC_SpeedTestCompletedSuccessfully"),

				new MessageInfo(
					"ENG.HMC.000012",
					Severity.Error,
					"ENG_HMC_UnexpectedError",
					new MessageContentInfo("ENG_HMC_UnexpectedError_Title", "ENG_HMC_UnexpectedError_Text", null, "ENG_HMC_UnexpectedError_HelpUrl"))
			}
			.ToDictionary(item => item.LogEntryId)
			.ToReadOnlyDictionary();
	}
}
