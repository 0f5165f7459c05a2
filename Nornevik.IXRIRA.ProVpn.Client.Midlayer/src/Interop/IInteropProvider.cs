namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    /// <summary>
    /// Groups the native bridge interfaces that the midlayer uses to reach the host.
    /// </summary>
    internal interface IInteropProvider
    {
        #region Properties

        IInteropGet nativeGet { get; }

        IInteropSendEvent nativeSendEvent { get; }

        IInteropSendMessage nativeSendMessage { get; }

        IInteropSendState nativeSendState { get; }

        #endregion
    }
}
