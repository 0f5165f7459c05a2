using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Http client interface
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Sends an HTTP GET request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <param name="requestUri">Request Uri</param>
        /// <param name="userCancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> GetAsync(Uri requestUri, CancellationToken userCancellationToken);

        /// <summary>
        /// Sends an HTTP GET request to the specified Uri as an asynchronous operation with a 
        /// given timeout value to overrides the default timeout.
        /// </summary>
        /// <param name="requestUri">Request Uri</param>
        /// <param name="timeout">Timeout</param>
        /// <param name="userCancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> GetAsync(Uri requestUri, TimeSpan timeout, CancellationToken userCancellationToken);

        /// <summary>
        /// Sends an HTTP POST request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <param name="requestUri">Request Uri</param>
        /// <param name="content">Http Content</param>
        /// <param name="userCancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content, CancellationToken userCancellationToken);

        /// <summary>
        /// Sends an HTTP POST request to the specified Uri as an asynchronous operation with a 
        /// given timeout value to overrides the default timeout.
        /// </summary>
        /// <param name="requestUri">Request Uri</param>
        /// <param name="content">Http Content</param>
        /// <param name="timeout">Timeout</param>
        /// <param name="userCancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content, TimeSpan timeout, CancellationToken userCancellationToken);

        /// <summary>
        /// Sends an HTTP request as an asynchronous operation.
        /// </summary>
        /// <param name="request">Http request message</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);

        /// <summary>
        /// Sends an HTTP request as an asynchronous operation with a given timeout value to
        /// overrides the default timeout.
        /// </summary>
        /// <param name="request">Http request message</param>
        /// <param name="timeout">Timeout</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, TimeSpan timeout, CancellationToken cancellationToken);
    }
}
