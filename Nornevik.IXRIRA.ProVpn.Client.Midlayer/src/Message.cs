/*
 * Holds a log id, a log text and the UI content for one message as public fields, and requires all
 * three to be non-null when it is created.
 */
using System;
using Nornevik.Ixrira.Vpn.Client.Messages;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
	public class Message
	{
        public string LogId;
        public string LogMessage;
		public MessageContent UIMessageContent;
        
	    /// <summary>
	    /// Arguments are checked in parameter order, so when several are null the exception names
	    /// logId first.
	    /// </summary>
	    public Message(string logId, string logMessage, MessageContent messageContent)
        {
            if (logId == null)
            {
                throw new ArgumentNullException(nameof(logId));
            }

            if (logMessage == null)
            {
                throw new ArgumentNullException(nameof(logMessage));
            }

            if (messageContent == null)
            {
                throw new ArgumentNullException(nameof(messageContent));
            }

            LogId = logId;
            LogMessage = logMessage;
            UIMessageContent = messageContent;
        }
    }
}
