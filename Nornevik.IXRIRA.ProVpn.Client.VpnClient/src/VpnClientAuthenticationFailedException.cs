/*
 * Marks an authentication failure of a VPN client; it adds no data, and both public constructors
 * build an unrecoverable VpnClientException.
 */
using System;
using System.Runtime.Serialization;



namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    [Serializable]
    public class VpnClientAuthenticationFailedException : VpnClientException
    {
        #region construction

        /// <summary>
        /// Resolves to the messageId and params base constructor, so the log arguments are an empty
        /// array.
        /// </summary>
        public VpnClientAuthenticationFailedException(string messageId) :
            base(messageId)
        {
            /* no code */
        }

        public VpnClientAuthenticationFailedException(string messageId, Exception innerException) :
            base(null, messageId, innerException, false)
        {
            /* no code */
        }
        
        protected VpnClientAuthenticationFailedException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            /* no code */
        }

        #endregion
    }
}
