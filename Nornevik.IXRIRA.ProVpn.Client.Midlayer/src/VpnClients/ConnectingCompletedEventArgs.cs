/*
 * Reports how a connect attempt ended. The no-argument and cancelled forms leave ErrorLogId null,
 * while the error form requires a non-null id.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
	public class ConnectingCompletedEventArgs : EventArgs
    {
	    public readonly bool IsCancelled;
	    public readonly string ErrorLogId;

		public ConnectingCompletedEventArgs()
		{
		}

		public ConnectingCompletedEventArgs(string errorLogId)
		{
			if (errorLogId == null)
			{
				throw new ArgumentNullException(nameof(errorLogId));
			}
			ErrorLogId = errorLogId;
		}

		public ConnectingCompletedEventArgs(bool isCancelled)
		{
			IsCancelled = isCancelled;
		}

		/// <summary>
		/// Success means only that no error id is set, so a cancelled result also reports IsSuccess
		/// true; handlers must check IsCancelled first.
		/// </summary>
		public bool IsSuccess => ErrorLogId == null;
	}
}
