/*
 * Holds compile-time constants shared by the engine. These include URL templates, complete help
 * and account links, server hostnames, field names for IP-info and billing values, display strings
 * for server choices and groups, event identifiers, file names, registry key and value names, and
 * numeric limits. The API templates are built by constant concatenation of the scheme, a host
 * token and a path. Editing a host or token constant therefore changes every template that embeds
 * it.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal class Constants
    {
        public const string HTTP = "http://";
        public const string HTTPS = "https://";
        /// <summary>
        /// This token sits in the host position of the URL templates below, so a template is not a
        /// usable address until the token is replaced by a real host. Code that looks for it
        /// depends on this exact spelling.
        /// </summary>
        public const string DOMAIN_TO_BE_REPLACED = "DOMAIN_TO_BE_REPLACED";

        #region Servers proxy mods
        /// <summary>
        /// Keeps the error report's base name and extension as separate values. The extension has
        /// no leading dot, so any code that builds the full file name must add the dot itself.
        /// </summary>
        public static class FileNames
        {
            public const string ErrorReport = "IXRIRAProVPNErrorReport";
            public const string ReportExtension = "log";
        }
        /// <summary>
        /// These are bare host names with no scheme. Only DomainCDN1 is embedded in a constant
        /// below; the others are plain values for other code to use.
        /// </summary>
        public const string DomainMainServer = "main.vpnservice.example";
        public const string DomainMainServerWhenConnected = "vpn.vpnservice.example";
        public const string DomainGeoIp = "geoip.vpnservice.example";
        public const string DomainCDN1 = "cdn1.vpnservice.example";
        public const string DomainCDN2 = "cdn2.vpnservice.example";
        #endregion

        /// <summary>
        /// Each of these concatenates HTTPS, the host token and a fixed path. The resulting literal
        /// host must be swapped for one of the domains before a request is made.
        /// </summary>
        public const string URL_IPINFO_CITY = HTTPS + DOMAIN_TO_BE_REPLACED + "/json/";
        public const string URL_BILLING = HTTPS + DOMAIN_TO_BE_REPLACED + "/vpncontrol/accounts/info28";
        public const string URL_AUTHENTICATE = HTTPS + DOMAIN_TO_BE_REPLACED + "/vpncontrol/accounts/authenticate";
        public const string URL_STATIC_DATA = HTTPS + DOMAIN_TO_BE_REPLACED + "/clientapi/json-gz/static";

        /// <summary>
        /// Unlike the templates, these are complete links with their own host and scheme, so no
        /// token replacement applies to them.
        /// </summary>
        public const string URL_HELP_KBASE = "http://forum.vpnservice.example";
        public const string URL_HELP_FORUM = "http://www.vpnservice.example/irc/";
        /// <summary>
        /// Despite the URL_ prefix, this value is a mail address with no scheme, not a web link.
        /// </summary>
        public const string URL_HELP_SUPPORT = "info@vpnservice.example";
        public const string URL_HELP_SUPPORT_LINK = "http://www.vpnservice.example/vpn/go/email-support";


        /// <summary>
        /// The upgrade, edit and renew links hold the same value, so changing one does not change
        /// the others.
        /// </summary>
        public const string URL_ACCOUNT_UPGRADE = "http://main.vpnservice.example/vpncontrol/";
        public const string URL_ACCOUNT_EDIT = "http://main.vpnservice.example/vpncontrol/";
        public const string URL_ACCOUNT_RENEW = "http://main.vpnservice.example/vpncontrol/";
        public const string URL_KNOWLEDGE_BASE = "http://www.vpnservice.example/vpn/go/kb/";
        public const string URL_EMAIL_SUPPORT = "http://vpn.vpnservice.example/vpncontrol/support.html";
        public const string URL_CHAT = "http://vpn.vpnservice.example/vpncontrol/support.html";
        public const string URL_FORUMS = "http://forum.vpnservice.example";
        public const string URL_HELPICON_LINK = "http://www.vpnservice.example/vpn/go/about";

        public const string URL_ORDER = "https://vpn.vpnservice.example/vpncontrol/signin";
        
        /// <summary>
        /// This link already carries a query string, so any further parameters must be joined with
        /// an ampersand rather than a question mark.
        /// </summary>
        public const string URL_FETCH_PPTP_PASSWORD = "https://main.vpnservice.example/pptpfetch/?ng=1";
        public const string URL_IP_BIND_INFO = "http://www.vpnservice.example/secureipbind/";

        public const string URL_LOAD_BALANCING = HTTPS + DOMAIN_TO_BE_REPLACED + "/clientapi/json-gz/load";
        /// <summary>
        /// Unlike the other API templates, this one has a fixed host from DomainCDN1 and no token.
        /// It ends in a slash, ready for a trailing path part.
        /// </summary>
        public const string URL_SERVERS_MAP_DOMAIN = HTTPS + DomainCDN1 + "/serversmap/";

        /// <summary>
        /// These are upper-case field names. IPINFO_CODE holds COUNTRY2, not a name containing
        /// CODE.
        /// </summary>
        public const string IPINFO_ADDRESS = "IP";
        public const string IPINFO_IPBIND = "IPBIND";
        public const string IPINFO_COUNTRY = "COUNTRY";
        public const string IPINFO_CODE = "COUNTRY2";
        public const string IPINFO_CITY = "CITY";
        public const string IPINFO_LATITUDE = "LATITUDE";
        public const string IPINFO_LONGITUDE = "LONGITUDE";

        public const string LinkPasswordReminder = "https://vpn.vpnservice.example/vpncontrol/password";
        public const string LinkHelp = "https://www.vpnservice.example/help/";

        /// <summary>
        /// The billing field names mix cases: most are upper case, but the BILL_text family is
        /// partly lower case. Keep each exactly as written.
        /// </summary>
        public const string BILL_NAME = "USERNAME";
        public const string BILL_USERID = "USERID";
        public const string BILL_EMAIL = "EMAIL";
        public const string BILL_PERIOD = "BILLING_CYCLE";
        public const string BILL_EXPIRY = "TIME_UNTIL";
        public const string BILL_EXPIRES_ON = "NEXT_BILL";
        public const string BILL_TEXT = "BILL_text";
        public const string BILL_IMAGE = "BILL_image";
        public const string BILL_TARGET = "BILL_target";
        public const string BILL_POPUP = "BILL_popup";
        public const string ERROR = "ERROR";
        public const string ErrorLoginInvalid = "Login Invalid";
        public const string IGNORE_VERSION = "1.8";

        /// <summary>
        /// Each of these strings begins with a space that is part of the value, so trimming or
        /// reformatting them yields a different string.
        /// </summary>
        public const string LOCATION_RANDOM_SHORT = " Connect to a random server";
        public const string LOCATION_RANDOM = " Connect to a random server (not recommended)";
        public const string LOCATION_RANDOM_CUSTOM = " Connect to a random server (Custom)";
        public const string GROUP_FASTEST_SPEED = "Servers with the highest Speed Test score";
        public const string GROUP_GEO_CLOSEST = "10 closest servers based on geographic distance";

        // Any server group that has a generated title and will 
        // be the title that is displayed to the user and used to identify the group
        public const string ServerGroupTitlePrefix = "Random ";

        /// <summary>
        /// Each value is a fixed GUID string in braces. Anything matching against them depends on
        /// the exact text, including the mixed letter case.
        /// </summary>
        public const string TEXT_EVENT_FRONT = "{B9BC762C-3083-4e9b-8E57-141F3A1564C1}";
        public const string TEXT_EVENT_STOP_THREAD = "{F148AA7F-9422-4658-8C01-FFAF32713E20}";
        public const string TEXT_EVENT_CONNECT = "{93C2C51B-D14E-481b-9F14-095724D5A1CE}";
        public const string TEXT_EVENT_DISCONNECT = "{A5898661-2782-49e9-90AA-D59FD9F870E7}";
        public const string TEXT_EVENT_CHANGE_IP = "{97A2B948-4473-41a8-AC71-7BDEC86047FE}";
        public const string TEXT_EVENT_VPN_EXIT = "{C3E55CF2-446E-4f84-8A70-83D89BA174C3}";

        /// <summary>
        /// These are bare file names with no directory part.
        /// </summary>
        public const string LOG_FILE_NAME = "telrolixlog.txt";
        public const string PASSFILE_NAME = "proxyinfo.txt";
        public const string OPENVPN_LOCAL_CONFIG_FILE = "openvpn.cfg";

        public const int MAX_RECONNECTS = 100;
        public const int LogLineCountMax = 3000;
        public const int MAX_HTTP_RETRIES = 10;
        public const int MIN_IP_CYCLE_PERIOD = 30;
        public const int MESSAGE_BOX_CLOSE_TIMEOUT = 120000;

        public const int DialogBoxTimeout = 30;

        public const string COMPANY_NAME = "Nornevik";
        public const string PRODUCT_NAME = "IXRIRA! Pro VPN";

        public const string OPENVPN_SERVICE_NAME = "OpenVPN Service";
        /// <summary>
        /// The verbatim string keeps the backslashes literal. The path has no hive prefix, so
        /// whoever opens it supplies the root key.
        /// </summary>
        public const string REGKEY_APP_ROOT = @"Software\Nornevik\IXRIRA! Pro VPN";
        public const string REGKEY_SERVERS = "Servers";
        public const string REGVAL_SELECTED = "Selected";
        internal const string REG_VAL_INSTALL_PATH = "InstallPath";
        public const string REG_VAL_VERSION = "Version";

        public const string REG_VAL_TRACE_ENABLED = "TraceEnabled";
        public const string REG_VAL_STATIC_DATA_FETCH_PERIOD = "StaticDataFetchPeriod";
        public const string REG_VAL_STATIC_DATA_ALLOWED_AGE = "StaticDataAllowedAge";
        public const string REG_VAL_INCLUDED_IN_SPEED_TEST = "IncludedInSpeedTest";
        public const string OPENVPN_EXE = "openvpn.exe";

        /// <summary>
        /// Two separate line endings are provided; pick the one the target text expects.
        /// </summary>
        public const string LF = "\n";
        public const string CRLF = "\r\n";
    }
}
