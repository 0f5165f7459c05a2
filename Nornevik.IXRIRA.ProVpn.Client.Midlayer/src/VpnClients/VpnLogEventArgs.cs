/*
 * Carries one line of process log text; the constructor rejects null, so handlers can log Message
 * without checking it.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
	public class VpnLogEventArgs : EventArgs
	{
		public string Message;

		public VpnLogEventArgs(string message)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}

			Message = message;
		}
    }
}
