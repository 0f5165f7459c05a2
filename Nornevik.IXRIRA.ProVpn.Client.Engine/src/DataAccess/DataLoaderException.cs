using System;
using System.Runtime.Serialization;
using Nornevik.Ixrira.Vpn.Client.Messages;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// A data loader failure mapped to a message id (ENG.DA.*); the request URI, when known, is the
    /// argument of the id's log text.
    /// </summary>
    [Serializable]
    public class DataLoaderException : ExceptionBase
    {
        private readonly string _messageId;

        public override string MessageId => _messageId;

        public Uri Uri { get; }

        public DataLoaderException(string messageId, Exception innerException)
            : this(string.Empty, messageId, innerException, null)
        {
        }

        public DataLoaderException(string message, string messageId, Exception innerException, Uri uri)
            : base(message, innerException)
        {
            _messageId = messageId;
            Uri = uri;
        }

        protected DataLoaderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override object[] LogEntryArgsGet()
        {
            return new object[] { Uri };
        }
    }
}
