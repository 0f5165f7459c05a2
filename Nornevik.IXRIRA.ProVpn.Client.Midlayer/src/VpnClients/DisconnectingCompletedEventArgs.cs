/*
 * Carries only whether a disconnect attempt succeeded.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public class DisconnectingCompletedEventArgs :  EventArgs
    {
		public bool IsSuccess;

		public DisconnectingCompletedEventArgs(bool isSuccess)
		{
            IsSuccess = isSuccess;
		}
	}
}
