/*
 * Declares one native callback per state-machine state, so the host can follow state changes as
 * they happen. Each callback except StateCancelling takes an entered flag. StateCancelling takes
 * no argument, so the host gets a bare signal for that state and cannot tell entry from exit.
 */
using System.Runtime.CompilerServices;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    static class NativeSendState
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateInitializing(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateAuthenticationRequired(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateAuthenticating(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateLoading(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateLoadingFailed(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateNotifying(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateDisconnected(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateConnecting(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateServerSelecting(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateConnected(bool entered);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateDisconnecting(bool entered);
        /// <summary>
        /// This is the only state call without an entered flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void StateCancelling();
    }
}
