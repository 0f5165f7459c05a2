using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.Util;
using Nornevik.Util.Cryptography;
using Nornevik.Util.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Loads the account and static data from the backend. Each call tries the domains of its
    /// category in turn until one answers. Credentials travel in a form body, never in the URL;
    /// "json-gz" resources arrive as gzip-compressed JSON. Malformed answers throw
    /// InvalidDataException, FormatException or SerializationException.
    /// </summary>
    internal class HttpDataLoader : IDataLoader
    {
        private readonly IHttpClient _httpClient;
        private readonly IDomainProvider _domainProvider;
        private readonly IHttpClientContext _httpClientContext;
        private readonly Type _staticDataType;

        public HttpDataLoader(IHttpClient httpClient, IDomainProvider domainProvider, IHttpClientContext httpClientContext,
            IApplicationInfo applicationInfo, IEnvironmentInfo environmentInfo)
        {
            if (httpClient == null) { throw Error.ArgumentNull(nameof(httpClient)); }
            if (domainProvider == null) { throw Error.ArgumentNull(nameof(domainProvider)); }
            if (httpClientContext == null) { throw Error.ArgumentNull(nameof(httpClientContext)); }
            if (applicationInfo == null) { throw Error.ArgumentNull(nameof(applicationInfo)); }
            if (environmentInfo == null) { throw Error.ArgumentNull(nameof(environmentInfo)); }

            _httpClient = httpClient;
            _domainProvider = domainProvider;
            _httpClientContext = httpClientContext;
            // Resolved once here, so a product and platform with no static data fail construction
            // with NotSupportedException rather than failing the first load.
            _staticDataType = StaticDataTypeGet(applicationInfo.Product, environmentInfo.Platform);
        }

        public async Task<UserProfileInfo> Authenticate(string userName, SecureString password, CancellationToken token)
        {
            // The body is built by a factory so that every domain attempt sends a content of its
            // own, not one that was already sent.
            var response = await SendAsync(DomainCategory.Authentication, Constants.URL_AUTHENTICATE, () => CredentialsContentCreate(userName, password), token);
            return (UserProfileInfo)Deserialize(await response.Content.ReadAsStringAsync(), typeof(UserProfileInfo));
        }

        public async Task<BillingInfo> BillingInfoGet(string userName, SecureString password, CancellationToken token)
        {
            var response = await SendAsync(DomainCategory.AccountNotification, Constants.URL_BILLING, () => CredentialsContentCreate(userName, password), token);
            // The billing answer is passed on as raw text and is not deserialized here.
            return new BillingInfo(await response.Content.ReadAsStringAsync());
        }

        public async Task<StaticData> StaticDataGet(CancellationToken token)
        {
            return (StaticData)Deserialize(await GzipTextGet(DomainCategory.StaticData, Constants.URL_STATIC_DATA, token), _staticDataType);
        }

        public async Task<IpInfo> IpInfoGet(CancellationToken token)
        {
            // No content factory is given, so this request is a GET.
            var response = await SendAsync(DomainCategory.Ip, Constants.URL_IPINFO_CITY, null, token);
            return (IpInfo)Deserialize(await response.Content.ReadAsStringAsync(), typeof(IpInfo));
        }

        public async Task<LoadBalanceInfo> LoadBalanceInfoGet(CancellationToken token)
        {
            // Load balancing is fetched from the static data domains and is gzip-compressed as
            // well.
            return (LoadBalanceInfo)Deserialize(await GzipTextGet(DomainCategory.StaticData, Constants.URL_LOAD_BALANCING, token), typeof(LoadBalanceInfo));
        }

        /// <summary>
        /// The edition of the static data carries the update info of this product and platform.
        /// </summary>
        private static Type StaticDataTypeGet(Product product, Platform platform)
        {
            // Ixrira maps Osx64 to the macOS edition and every other platform to the Windows one;
            // other products have only a Windows edition, so Osx64 throws.
            if (product == Product.Ixrira)
            {
                return platform == Platform.Osx64 ? typeof(StaticDataIxriraOsx) : typeof(StaticDataIxriraWin);
            }

            if (platform != Platform.Osx64)
            {
                return typeof(StaticDataAvgWin);
            }

            throw new NotSupportedException($"No static data exists for {product} on {platform}.");
        }

        private static HttpContent CredentialsContentCreate(string userName, SecureString password)
        {
            return new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "username", userName },
                { "password", password.ToUnsecureString() }
            });
        }

        private static object Deserialize(string text, Type type)
        {
            try
            {
                // Json.NET returns null for empty text or the literal null; turning that into an
                // exception means callers never receive a null entity.
                return JsonConvert.DeserializeObject(text, type) ?? throw new JsonSerializationException("The document is empty.");
            }
            catch (JsonException exception)
            {
                // Every Json.NET failure leaves as SerializationException, so callers see one
                // exception type for malformed JSON.
                throw new SerializationException(exception.Message, exception);
            }
        }

        private async Task<string> GzipTextGet(DomainCategory category, string urlTemplate, CancellationToken token)
        {
            var response = await SendAsync(category, urlTemplate, null, token);
            using (var stream = new GZipStream(await response.Content.ReadAsStreamAsync(), CompressionMode.Decompress))
            using (var reader = new StreamReader(stream))
            {
                try
                {
                    // GZipStream reports a bad header or block as InvalidDataException, which
                    // passes through as is; other IOExceptions are rewrapped below.
                    return reader.ReadToEnd();
                }
                catch (IOException exception) when (!(exception is InvalidDataException))
                {
                    // The body is already buffered, so a read failure here means corrupt data.
                    throw new InvalidDataException(exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Sends a GET, or a POST when a content is given, to each domain of the category until one
        /// succeeds; when all fail, the last failure is thrown.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(DomainCategory category, string urlTemplate, Func<HttpContent> contentCreate, CancellationToken token)
        {
            HttpClientException lastException = null;
            // Domains are tried in the order the provider gives them, and the first answer is
            // returned.
            foreach (var domain in _domainProvider.DomainsGet(category))
            {
                // The context parameters are appended after a question mark, so the template must
                // not carry a query of its own.
                var uri = new Uri(urlTemplate.Replace(Constants.DOMAIN_TO_BE_REPLACED, domain) + "?" + _httpClientContext.Parameters);
                try
                {
                    // Only HttpClientException moves on to the next domain; cancellation and any
                    // other exception leave at once.
                    return contentCreate == null
                        ? await _httpClient.GetAsync(uri, token)
                        : await _httpClient.PostAsync(uri, contentCreate(), token);
                }
                catch (HttpClientException exception)
                {
                    lastException = exception;
                }
            }

            // An empty domain list still throws, with a message that names the category.
            throw lastException ?? new HttpClientException($"No {category} domain is configured.", null);
        }
    }
}
