/*
 * Carries a message id, format arguments and a recoverability flag for a VPN client failure. The
 * shorter constructors chain into the full one with no message text or inner exception, and the
 * one without a flag is unrecoverable.
 */
#region Usings

using System;
using System.Runtime.Serialization;
using Nornevik.Ixrira.Vpn.Client.Messages;

#endregion



namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    [Serializable]
    public class VpnClientException : ExceptionBase
    {
        #region Data

        private readonly object[] _logEntryArgs;

        #endregion

        #region Properties

        public bool IsRecoverable { get; }

        public override string MessageId { get; }

        #endregion

        #region construction

        public VpnClientException(string messageId, params object[] logEntryArgs) :
            this(null, messageId, null, false, logEntryArgs)
        {
            /* no code */
        }



        public VpnClientException(string messageId, bool isRecoverable, params object[] logEntryArgs) :
            this(null, messageId, null, isRecoverable, logEntryArgs)
        {
            /* no code */
        }



        /// <summary>
        /// Stores the params array as passed, so a caller's own array is kept by reference, not
        /// copied.
        /// </summary>
        public VpnClientException(string message, string messageId, Exception innerException, bool isRecoverable, params object[] logEntryArgs)
            : base(message, innerException)
        {
            MessageId = messageId;
            _logEntryArgs = logEntryArgs;
            IsRecoverable = isRecoverable;
        }



        protected VpnClientException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            /* no code */
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the stored array itself, the same one MessageContentArgsGet returns, so a change
        /// by one caller shows through both.
        /// </summary>
        public override object[] LogEntryArgsGet()
        {
            return _logEntryArgs;
        }



        public override object[] MessageContentArgsGet()
        {
            return _logEntryArgs;
        }

        #endregion
    }
}
