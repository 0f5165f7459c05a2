/*
 * Declares the notifications the engine pushes to the native side when its data changes. These
 * cover update, profile, billing, IP, server and favourite data, plus unhandled engine exceptions.
 * Each is an InternalCall extern with no managed body, so the entity objects are handed straight
 * to the native host.
 */
using System.Runtime.CompilerServices;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using UpdateInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.UpdateInfo;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    static class NativeSendEvent
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void EngineUnhandledException(string message, string stackTrace);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void UpdateInfoChanged(UpdateInfo updateInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void UserProfileInfoChanged(UserProfileInfo profileInfo);
        /// <summary>
        /// This and EngineClearedPassword carry no arguments, so they only signal that the
        /// credential was cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void EngineClearedUsername();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void EngineClearedPassword();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void BillingInfoChanged(BillingInfo billingInfo);
        /// <summary>
        /// Original and VPN address changes go out as two separate calls that share the same IpInfo
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void OriginalIpInfoChanged(IpInfo ipInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void VpnIpInfoChanged(IpInfo ipInfo);
        /// <summary>
        /// This call passes no server data and only reports that the server list changed, unlike
        /// SelectedServerChanged and FavouriteServersChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void ServersChanged();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void SelectedServerChanged(ServerAggregate server);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void PreferredServerChanged(ServerAggregationInfo serverInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void FavouriteServersChanged(ServerAggregate[] favouriteServers);
    }
}
