// Stand-in for the product's account and data servers (sign-in, billing notices, the server list
// CDN and geo-IP), which can't be had. It serves the five calls of the engine's IDataLoader over
// HTTPS on 127.0.0.1 and computes each answer from the request and its data files (data/*.json).
// The subscription check stays in force: every account answers as not paid, unless a test's own
// in-process call to AccountPaidMark marks it paid.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandInBackend
{
    public class Backend : IDisposable
    {
        private const int FailuresBeforeRateLimit = 5;
        private static readonly TimeSpan FailureWindow = TimeSpan.FromMinutes(10);

        private readonly JArray _users;
        private readonly JObject _staticData;
        private readonly JObject _ipTable;
        private readonly JObject _load;
        private readonly HashSet<string> _paidUsernames = new HashSet<string>();
        private readonly Dictionary<string, List<DateTime>> _failures = new Dictionary<string, List<DateTime>>();
        private TlsHttpServer _server;

        public int Port { get; private set; }

        public Backend()
        {
            var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            JToken Read(string name) => JToken.Parse(File.ReadAllText(Path.Combine(directory, name)), new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            _users = (JArray)Read("users.json");
            _staticData = (JObject)Read("static.json");
            _ipTable = (JObject)Read("iptable.json");
            _load = (JObject)Read("load.json");
        }

        /// <summary>
        /// Starts listening on the port (0 takes any free port); Port tells which.
        /// </summary>
        public void Start(int port)
        {
            _server = new TlsHttpServer(port, Handle);
            Port = _server.Port;
        }

        public void Stop()
        {
            _server?.Dispose();
            _server = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Marks one account paid. Only a test calls this, in its own process.
        /// </summary>
        public void AccountPaidMark(string username)
        {
            lock (_paidUsernames)
                _paidUsernames.Add(username);
        }

        private bool IsPaid(string username)
        {
            lock (_paidUsernames)
                return _paidUsernames.Contains(username);
        }

        private HttpResponse Handle(HttpRequest request)
        {
            var query = request.Query;
            if (query["platform"] == null || query["ver"] == null || query["osver"] == null || query["tls"] != "true")
                return new HttpResponse(400, "text/plain", "The query needs platform, ver, osver and tls=true.");

            switch (request.Method + " " + request.Path)
            {
                case "POST /vpncontrol/accounts/authenticate":
                    return new HttpResponse(200, "application/json", Authenticate(request.Form).ToString());
                case "POST /vpncontrol/accounts/info28":
                    return new HttpResponse(200, "text/plain; charset=utf-8", BillingNotice(request.Form));
                case "GET /clientapi/json-gz/static":
                    var staticData = (JObject)_staticData.DeepClone();
                    staticData["load"] = _load["load"];
                    return Gzip(staticData);
                case "GET /clientapi/json-gz/load":
                    return Gzip(_load);
                case "GET /json/":
                    return new HttpResponse(200, "application/json", IpInfo(request.RemoteAddress).ToString());
                default:
                    return new HttpResponse(404, "text/plain", "Not found.");
            }
        }

        /// <summary>
        /// In order: too many recent failures of the user, unknown user or wrong password,
        /// disabled account, then the subscription state.
        /// </summary>
        private JObject Authenticate(NameValueCollection form)
        {
            var username = form["username"] ?? "";
            lock (_failures)
            {
                if (!_failures.TryGetValue(username, out var failures))
                    _failures[username] = failures = new List<DateTime>();
                failures.RemoveAll(time => DateTime.UtcNow - time > FailureWindow);

                if (failures.Count >= FailuresBeforeRateLimit)
                    return new JObject { ["status"] = "RateLimited" };

                var user = UserFind(form);
                if (user == null)
                {
                    failures.Add(DateTime.UtcNow);
                    return new JObject { ["status"] = "InvalidCredentials" };
                }

                if ((bool)user["disabled"])
                    return new JObject { ["status"] = "AccountDisabled" };

                var isPaid = IsPaid(username);
                var expires = Expires(user, isPaid);
                return new JObject
                {
                    ["status"] = isPaid ? "Success" : "SubscriptionExpired",
                    ["userAccount"] = new JObject
                    {
                        ["username"] = user["username"],
                        ["vpnCredentials"] = new JObject
                        {
                            ["username"] = user["vpnUsername"],
                            ["openVpnPassword"] = user["openVpnPassword"],
                            ["pptpPassword"] = user["pptpPassword"]
                        },
                        ["email"] = user["email"],
                        ["plan"] = user["plan"],
                        ["expires"] = expires,
                        ["timeUntilExpiry"] = (long)Math.Max(0, (expires - DateTime.UtcNow).TotalSeconds)
                    }
                };
            }
        }

        private string BillingNotice(NameValueCollection form)
        {
            var user = UserFind(form);
            if (user == null)
                return "ERROR:Login Invalid\n";
            if ((bool)user["disabled"])
                return "BILL_popup:3\nBILL_text:Your account is suspended. Please contact support.\n";
            if (IsPaid(form["username"]))
                return "BILL_popup:0\n";

            return "BILL_popup:2\n" +
                   $"BILL_text:Your subscription expired on {Expires(user, false):yyyy-MM-dd}. Renew it to keep your privacy.\n" +
                   "BILL_image:https://www.vpnservice.example/img/renew.png\n" +
                   "BILL_target:https://vpn.vpnservice.example/vpncontrol/\n";
        }

        /// <summary>
        /// A paid account runs for 30 days from now; an unpaid one ended on its date in the data.
        /// </summary>
        private static DateTime Expires(JObject user, bool isPaid)
        {
            return isPaid ? DateTime.UtcNow.Date.AddDays(30) : user["expires"].ToObject<DateTime>().ToUniversalTime();
        }

        private JObject UserFind(NameValueCollection form)
        {
            return _users.Children<JObject>().FirstOrDefault(user =>
                (string)user["username"] == form["username"] && (string)user["password"] == form["password"]);
        }

        /// <summary>
        /// The caller's address with the location that the table holds for it, or its "*" entry.
        /// </summary>
        private JObject IpInfo(IPAddress address)
        {
            var info = (JObject)(_ipTable[address.ToString()] ?? _ipTable["*"]).DeepClone();
            info["IP"] = address.ToString();
            return info;
        }

        private static HttpResponse Gzip(JObject document)
        {
            using (var buffer = new MemoryStream())
            {
                using (var gzip = new GZipStream(buffer, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(document.ToString());
                    gzip.Write(bytes, 0, bytes.Length);
                }

                return new HttpResponse(200, "application/x-gzip", buffer.ToArray());
            }
        }
    }
}
