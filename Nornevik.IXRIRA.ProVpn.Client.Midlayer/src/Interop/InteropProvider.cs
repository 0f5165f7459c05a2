/*
 * Bundles the four native interop objects (getters, event sender, message sender and state sender)
 * into one provider. Each object is checked at construction and then handed out unchanged through
 * read-only properties.
 */
using Nornevik.Util;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public class InteropProvider : IInteropProvider
    {
        private readonly IInteropGet _nativeGet;
        private readonly IInteropSendEvent _nativeSendEvent;
        private readonly IInteropSendMessage _nativeSendMessage;
        private readonly IInteropSendState _nativeSendState;

        #region Constructors

        public InteropProvider(
            IInteropGet nativeGet,
            IInteropSendEvent nativeSendEvent,
            IInteropSendMessage nativeSendMessage,
            IInteropSendState nativeSendState)
        {
            // The arguments are checked in order, so the first null one is named in the thrown
            // error, and no field is set when any check fails.
            if (nativeGet == null) throw Error.ArgumentNull(nameof(nativeGet));
            if (nativeSendEvent == null) throw Error.ArgumentNull(nameof(nativeSendEvent));
            if (nativeSendMessage == null) throw Error.ArgumentNull(nameof(nativeSendMessage));
            if (nativeSendState == null) throw Error.ArgumentNull(nameof(nativeSendState));

            _nativeGet = nativeGet;
            _nativeSendEvent = nativeSendEvent;
            _nativeSendMessage = nativeSendMessage;
            _nativeSendState = nativeSendState;
        }

        #endregion

        public IInteropGet NativeGet { get { return _nativeGet; } }
        public IInteropSendEvent NativeSendEvent { get { return _nativeSendEvent; } }
        public IInteropSendMessage NativeSendMessage { get { return _nativeSendMessage; } }
        public IInteropSendState NativeSendState { get { return _nativeSendState; } }
    }
}
