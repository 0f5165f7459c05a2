/*
 * Supplies VPN connection parameters: the username and passwords come from the current user
 * profile's credentials, and the OpenVPN configuration text comes from the data service. When the
 * profile's username or OpenVPN password is empty, the Avg product treats that as an error, and
 * other products fall back to the user profile manager's last known values. The PPTP password has
 * no fallback.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.Util;
using Nornevik.Util.Cryptography;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	internal class VpnClientParameterProvider:IVpnClientParameterProvider
	{
		#region Class Members

		private readonly IDataService _dataService;
		private readonly IUserProfileManager _userProfileManager;
		private readonly IApplicationInfo _applicationInfo;
		#endregion


		#region Constructors


		public VpnClientParameterProvider(IDataService dataService, IUserProfileManager userProfileManager, IApplicationInfo applicationInfo)
		{
			if (dataService == null)
			{
				throw Error.ArgumentNull(nameof(dataService));
			}
			if (userProfileManager == null)
			{
				throw Error.ArgumentNull(nameof(userProfileManager));
			}
			if (applicationInfo == null)
			{
				throw Error.ArgumentNull(nameof(applicationInfo));
			}

			_dataService=dataService;
			_userProfileManager=userProfileManager;
			_applicationInfo=applicationInfo;
		}
		#endregion

		#region Utilities

		#region Public Methods

		/// <summary>
		/// Reads UserProfileInfo.UserAccount.VpnCredentials with no null checks, so every link in
		/// that chain must be present. The fallback value is returned as is, even if it is empty
		/// too.
		/// </summary>
		public string VpnUsernameGet()
		{
			//First try to get the username from the user profile.
			var result=_userProfileManager.UserProfileInfo.UserAccount.VpnCredentials.Username;

			if (String.IsNullOrEmpty(result))
			{
				//If empty, for ixrira! checkifhacked might be empty but not for avg
				if (_applicationInfo.Product==Product.Avg)
				{
					throw new InvalidOperationException("OpenVpn username is NULL or empty string");
				}

				result=_userProfileManager.LastKnownUserName;
			}

			return result;
		}

		public string OpenVpnPasswordGet()
		{
			//First try to get the password from the user profile.
			var result=_userProfileManager.UserProfileInfo.UserAccount.VpnCredentials.OpenVpnPassword;

			if (String.IsNullOrEmpty(result))
			{
				//If empty, for ixrira! checkifhacked might be empty but not for avg
				if (_applicationInfo.Product==Product.Avg)
				{
					throw new InvalidOperationException("OpenVpn password is NULL or empty string");
				}

				// LastKnownPassword is turned into a plain string with ToUnsecureString before it
				// is returned.
				result =_userProfileManager.LastKnownPassword.ToUnsecureString();
			}

			return result;
		}

		public string PptpPasswordGet()
		{
			var result=_userProfileManager.UserProfileInfo.UserAccount.VpnCredentials.PptpPassword;

			if (String.IsNullOrEmpty(result))
			{
				// Throws under every product, not only Avg.
				throw Error.Argument("Pptp password is NULL or empty string");
			}

			return result;
		}

		/// <summary>
		/// Returns the data service task directly, so its errors and cancellation surface where the
		/// caller awaits it.
		/// </summary>
		public Task<string> OpenVpnConfigGetAsync(CancellationToken token)
		{
			return _dataService.ConfigurationGet(token);
		}
		#endregion
		#endregion

	}
}
