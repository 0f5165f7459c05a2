/*
 * Builds, once at construction, the User-Agent string and the URL query string used for HTTP
 * requests, taking both from application and environment info. Both properties are get-only, so
 * later changes to the environment are not reflected. The User-Agent is also written to the
 * diagnostics log.
 */
using System;
using System.Collections.Generic;
using Nornevik.Ixrira.Vpn.Client.Messages;
using System.Web;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    internal class HttpClientContext : IHttpClientContext
    {
        public string UserAgent { get; }

        public string Parameters
        {
            get;
        }
        public HttpClientContext(IApplicationInfo applicationInfo, IEnvironmentInfo environmentInfo)
        {
            if (applicationInfo == null) { throw Error.ArgumentNull(nameof(applicationInfo)); }
            if (environmentInfo == null) { throw Error.ArgumentNull(nameof(environmentInfo)); }

            UserAgent = UserAgentGet(applicationInfo, environmentInfo);
            Parameters = ParametersGet(applicationInfo, environmentInfo);

            MessageService.DiagnosticsLog("ENG.DA.000001", UserAgent);
        }

        private string UserAgentGet(IApplicationInfo applicationInfo, IEnvironmentInfo environmentInfo)
        {
            // For example, product App, version 2.0, OS Windows 10.0 and architecture x64 give
            // "App/2.0 (Windows 10.0; x64)".
            return string.Format("{0}/{1} ({2} {3}; {4})",
                applicationInfo.ProductName,
                applicationInfo.ProductVersion,
                environmentInfo.OperatingSystemTypeName,
                environmentInfo.OperatingSystemVersion,
                environmentInfo.OperatingSystemArchitecture);
        }

        private string ParametersGet(IApplicationInfo applicationInfo, IEnvironmentInfo environmentInfo)
        {
            // The array fixes the parameter order. The platform enum name is lower-cased, and tls
            // is always "true".
            var paramList = new[]
            {
                new KeyValuePair<string,string>("platform", environmentInfo.Platform.ToString().ToLower()),
                new KeyValuePair<string,string>("ver", applicationInfo.ProductVersion),
                new KeyValuePair<string,string>("osver", environmentInfo.OperatingSystemVersion),
                new KeyValuePair<string,string>("tls", "true")
            };

            // ParseQueryString on an empty string returns a collection whose ToString URL-encodes
            // keys and values and joins them with &. For example, this gives
            // "platform=x&ver=2.0&osver=10.0&tls=true" with no leading question mark.
            var parameters = HttpUtility.ParseQueryString(string.Empty);
            foreach(var param in paramList)
            {
                parameters.Add(param.Key, param.Value);
            }
            return parameters.ToString();
        }
    }
}
