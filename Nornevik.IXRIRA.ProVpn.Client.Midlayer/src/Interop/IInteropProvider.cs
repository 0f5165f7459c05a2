/*
 * Internal view of the four native interop objects, each exposed as a get-only property to
 * midlayer code.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    internal interface IInteropProvider
    {
        #region Properties

        IInteropGet NativeGet { get; }

        IInteropSendEvent NativeSendEvent { get; }

        IInteropSendMessage NativeSendMessage { get; }

        IInteropSendState NativeSendState { get; }

        #endregion
    }
}
