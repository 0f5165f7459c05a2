/*
 * An exception that records the Uri of the request that failed and includes it in the message.
 */
using System;
using System.Runtime.Serialization;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    internal class HttpClientException : Exception
    {
        public Uri Uri { get; }

        #region Constructors
        public HttpClientException()
        {
        }

        public HttpClientException(string message, Uri uri)
            : base(message)
        {
            Uri = uri;
        }

        public HttpClientException(string message, Uri uri, Exception innerException)
            : base(message, innerException)
        {
            Uri = uri;
        }

        protected HttpClientException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        /// <summary>
        /// A null or empty base message yields just the Uri text. Otherwise the result is the
        /// message, then "; Uri: ", then the Uri.
        /// </summary>
        public override string Message => base.Message.IsNullOrEmpty() ? Uri.ToString() : $"{base.Message}; Uri: {Uri}";
    }
}
