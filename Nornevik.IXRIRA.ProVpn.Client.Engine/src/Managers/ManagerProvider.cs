/*
 * Takes the engine's eight manager interfaces through the constructor and exposes each one as a
 * read-only property, so a consumer can depend on this one object and reach any manager from it.
 */
#region Using Directives

using Unity;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.Util;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	/// <summary>
	/// A container-filled bundle that gives the app every engine manager through one dependency.
	/// Each constructor argument is required, and each property is fixed after construction.
	/// </summary>
	internal class ManagerProvider:IManagerProvider
	{
		#region Constructors

		/// <summary>
		/// Adding a manager means adding a parameter, a null guard, an assignment and a property
		/// here, and keeping all four in step.
		/// </summary>
		public ManagerProvider(IUserProfileManager userProfileManager, IVpnClientManager vpnClientManager, IDiagnosticsManager diagnosticsManager, ISpeedTestManager speedTestManager, IServerManager serverManager, ISibManager sibManager, INotificationManager notificationManager, IServerDiagnosticsManager serverDiagnosticsManager)
		{
			// Guarding here makes a missing container registration fail at resolve time, not at
			// first use of the property.
			if (userProfileManager == null)
			{
				// nameof keeps the reported parameter name correct if the parameter is ever
				// renamed.
				throw Error.ArgumentNull(nameof(userProfileManager));
			}
			if (vpnClientManager == null)
			{
				throw Error.ArgumentNull(nameof(vpnClientManager));
			}
			if (diagnosticsManager == null)
			{
				throw Error.ArgumentNull(nameof(diagnosticsManager));
			}
			if (speedTestManager == null)
			{
				throw Error.ArgumentNull(nameof(speedTestManager));
			}
			if (serverManager == null)
			{
				throw Error.ArgumentNull(nameof(serverManager));
			}
			if (sibManager == null)
			{
				throw Error.ArgumentNull(nameof(sibManager));
			}
			if (notificationManager == null)
			{
				throw Error.ArgumentNull(nameof(notificationManager));
			}
			if (serverDiagnosticsManager == null)
			{
				throw Error.ArgumentNull(nameof(serverDiagnosticsManager));
			}

			// The assignments run only after every guard has passed, so a throw never leaves a
			// partly filled instance.
			UserProfileManager=userProfileManager;
			VpnClientManager=vpnClientManager;
			DiagnosticsManager=diagnosticsManager;
			SpeedTestManager=speedTestManager;
			ServerManager=serverManager;
			SibManager=sibManager;
			NotificationManager=notificationManager;
			ServerDiagnosticsManager=serverDiagnosticsManager;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get-only auto-properties can be set only in the constructor, which is why each reference
		/// stays the same for the provider's lifetime.
		/// </summary>
		public IUserProfileManager UserProfileManager { get; }

		public IVpnClientManager VpnClientManager { get; }

		public IDiagnosticsManager DiagnosticsManager { get; }

		public ISpeedTestManager SpeedTestManager { get; }

		public IServerManager ServerManager { get; }

		public ISibManager SibManager { get; }

		public INotificationManager NotificationManager { get; }

		public IServerDiagnosticsManager ServerDiagnosticsManager { get; }
		#endregion
	}
}
