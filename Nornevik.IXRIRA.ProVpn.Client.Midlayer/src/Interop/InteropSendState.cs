/*
 * Instance wrapper that forwards each state notification to the static NativeSendState calls, so
 * code above can report state changes through IInteropSendState. Every state except cancelling
 * carries a boolean entered flag, which is passed through unchanged.
 */
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
	public class InteropSendState : IInteropSendState
	{
		public void StateInitializing(bool entered)
		{
			NativeSendState.StateInitializing(entered);
		}

		public void StateAuthenticationRequired(bool entered)
		{
			NativeSendState.StateAuthenticationRequired(entered);
		}

		public void StateAuthenticating(bool entered)
		{
			NativeSendState.StateAuthenticating(entered);
		}

		public void StateLoading(bool entered)
		{
			NativeSendState.StateLoading(entered);
		}

		public void StateLoadingFailed(bool entered)
		{
			NativeSendState.StateLoadingFailed(entered);
		}

		public void StateNotifying(bool entered)
		{
			NativeSendState.StateNotifying(entered);
		}

		public void StateDisconnected(bool entered)
		{
			NativeSendState.StateDisconnected(entered);
		}

		public void StateServerSelecting(bool entered)
		{
			NativeSendState.StateServerSelecting(entered);
		}

		public void StateConnecting(bool entered)
		{
			NativeSendState.StateConnecting(entered);
		}

		public void StateConnected(bool entered)
		{
			NativeSendState.StateConnected(entered);
		}

		public void StateDisconnecting(bool entered)
		{
			NativeSendState.StateDisconnecting(entered);
		}

		/// <summary>
		/// Cancelling is sent as a single call with no entered flag.
		/// </summary>
		public void StateCancelling()
		{
			NativeSendState.StateCancelling();
		}
    }
}
