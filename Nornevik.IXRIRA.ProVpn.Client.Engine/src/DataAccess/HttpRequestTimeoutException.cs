/*
 * A serializable exception whose message id is fixed; its constructors only forward to
 * ExceptionBase.
 */
using System;
using System.Runtime.Serialization;
using Nornevik.Ixrira.Vpn.Client.Messages;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    [Serializable]
    public class HttpRequestTimeoutException : ExceptionBase
    {
        /// <summary>
        /// This is the same id the interception behaviour assigns to WebException timeouts, and it
        /// does not depend on the message text.
        /// </summary>
        public override string MessageId => "ENG.DA.100003";

        #region Constructors
        public HttpRequestTimeoutException()
        {
        }

        public HttpRequestTimeoutException(string message)
            : base(message)
        {
        }

        public HttpRequestTimeoutException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected HttpRequestTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
