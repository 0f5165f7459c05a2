/*
 * Implements IInteropSendEvent over the static NativeSendEvent calls, so engine code can depend on
 * an interface. No fields are held, and each method passes its arguments, null included, straight
 * to the native call of the same name.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using UpdateInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.UpdateInfo;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
	/// <summary>
	/// Forwards engine events such as profile, billing, IP and server changes to the native side
	/// unchanged.
	/// </summary>
	public class InteropSendEvent : IInteropSendEvent
	{
		/// <summary>
		/// An engine fault crosses as two strings, message and stack trace, not as an exception
		/// object.
		/// </summary>
		public void EngineUnhandledException(string message, string stackTrace)
		{
			NativeSendEvent.EngineUnhandledException(message, stackTrace);
		}

		public void UpdateInfoChanged(UpdateInfo updateInfo)
		{
			NativeSendEvent.UpdateInfoChanged(updateInfo);
		}

		public void UserProfileInfoChanged(UserProfileInfo profileInfo)
		{
			NativeSendEvent.UserProfileInfoChanged(profileInfo);
		}

		/// <summary>
		/// Both clear events carry no data; only the fact of the clearing crosses.
		/// </summary>
		public void EngineClearedUsername()
		{
			NativeSendEvent.EngineClearedUsername();
		}

		public void EngineClearedPassword()
		{
			NativeSendEvent.EngineClearedPassword();
		}

		public void BillingInfoChanged(BillingInfo billingInfo)
		{
			NativeSendEvent.BillingInfoChanged(billingInfo);
		}

		/// <summary>
		/// Original and VPN addresses share the aliased engine IpInfo type and differ only in which
		/// native call receives them.
		/// </summary>
		public void OriginalIpInfoChanged(IpInfo ipInfo)
		{
			NativeSendEvent.OriginalIpInfoChanged(ipInfo);
		}

		public void VpnIpInfoChanged(IpInfo ipInfo)
		{
			NativeSendEvent.VpnIpInfoChanged(ipInfo);
		}

		public void ServersChanged()
		{
			NativeSendEvent.ServersChanged();
		}

		public void SelectedServerChanged(ServerAggregate server)
		{
			NativeSendEvent.SelectedServerChanged(server);
		}

		/// <summary>
		/// The preferred server is sent as ServerAggregationInfo, while the selected server above
		/// goes as ServerAggregate.
		/// </summary>
		public void PreferredServerChanged(ServerAggregationInfo serverInfo)
		{
			NativeSendEvent.PreferredServerChanged(serverInfo);
		}

		/// <summary>
		/// The favourites array is passed as it stands, with no copy made here.
		/// </summary>
		public void FavouriteServersChanged(ServerAggregate[] favouriteServers)
		{
			NativeSendEvent.FavouriteServersChanged(favouriteServers);
		}
    }
}
