/*
 * Keeps the latest update information, converted from the data service's UpdateInfoGet result, and
 * raises UpdateInfoChanged after each fetch. The first fetch runs in Initialize. Later fetches run
 * on the data service's StaticDataUpdated event, which the constructor subscribes to, so refreshes
 * can arrive even before Initialize is called.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.Util;
using Nornevik.Util.ExceptionHandling;
using DataEntities = Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	internal class NotificationManager:INotificationManager
	{
		#region Class Members

		private readonly IDataService _dataService;

		private Entities.UpdateInfo _updateInfo;
		#endregion

		#region Events

		public event EventHandler UpdateInfoChanged;
		#endregion

		#region Constructors

		public NotificationManager(IDataService dataService)
		{
			if (dataService == null)
			{
				throw Error.ArgumentNull(nameof(dataService));
			}

			_dataService=dataService;

			_dataService.StaticDataUpdated+=DataService_StaticDataUpdated;
		}
		#endregion


		#region Properties

		public Entities.UpdateInfo UpdateInfo => _updateInfo;

		#endregion

		#region Events Raising

		private void OnUpdateInfoChanged(EventArgs args)
		{
			UpdateInfoChanged?.Invoke(this, args);
		}
		#endregion

		#region Utilities

		#region Public Methods

		public async Task Initialize(CancellationToken cancellationToken)
		{
			await UpdateInfoUpdate(cancellationToken);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// The event fires after every fetch, even when the new data matches the old, because
		/// nothing is compared.
		/// </summary>
		private async Task UpdateInfoUpdate(CancellationToken cancellationToken)
		{
			var data = await _dataService.UpdateInfoGet(cancellationToken);

			_updateInfo = Entities.UpdateInfo.FromUpdateInfoData(data);

			OnUpdateInfoChanged(EventArgs.Empty);
		}
		#endregion

		#endregion


		#region Event Handling

		/// <summary>
		/// This async void handler has no awaiting caller, so exceptions are routed to
		/// ExceptionService. It passes no token, so this refresh cannot be cancelled.
		/// </summary>
		private async void DataService_StaticDataUpdated(object sender, EventArgs e)
		{
			try
			{
				await UpdateInfoUpdate(CancellationToken.None);
			}
			catch (Exception exception)
			{
				ExceptionService.Handle(exception);
			}
		}
		#endregion
		
	}
}
