/*
 * Outgoing notifications from the engine to the native layer. They cover unhandled exceptions,
 * changes to update, profile, billing and IP information, cleared credentials, and the server
 * list, selected, preferred and favourite servers. Most calls carry the new value. ServersChanged
 * and the two cleared-credential calls carry no data.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using UpdateInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.UpdateInfo;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public interface IInteropSendEvent
    {
        #region Methods

        void EngineUnhandledException(string message, string stackTrace);

        void UpdateInfoChanged(UpdateInfo updateInfo);

        void UserProfileInfoChanged(UserProfileInfo profileInfo);

        void EngineClearedUsername();

        void EngineClearedPassword();

        void BillingInfoChanged(BillingInfo billingInfo);

        void OriginalIpInfoChanged(IpInfo ipInfo);

        void VpnIpInfoChanged(IpInfo ipInfo);

        void ServersChanged();

        void SelectedServerChanged(ServerAggregate server);

        void PreferredServerChanged(ServerAggregationInfo serverInfo);

        void FavouriteServersChanged(ServerAggregate[] favouriteServers);

        #endregion
    }
}
