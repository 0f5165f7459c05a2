/*
 * Serves VPN client data from a loader, fetching static data once and caching it in fields. The
 * servers, update info, configuration and plans getters await a shared initialization task, so
 * concurrent first callers wait on a single load, and a canceled or faulted task is replaced by a
 * fresh load on the next call. A dispatch timer, started and stopped through the timer notifier
 * provider's event, reloads static data every two hours and then raises StaticDataUpdated. Server
 * load entries have their own fifteen-minute freshness window, reset by each static load. IP info,
 * authentication and billing calls go straight to the loader.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
	using System;
	using System.Linq;
	using System.Security;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Timers;
	using Entities;
	using JetBrains.Annotations;
	using Nornevik.Ixrira.Vpn.Client.Messages;
	using Nornevik.Util;
	using Nornevik.Util.Time;
	using Util;

	/// <summary>
	/// Static data is lazy-loaded with some cache timeout.
	/// </summary>
	internal class DataService : IDataService, IDisposable
	{
		[NotNull]
		private readonly IDataLoader _dataLoader;
		[NotNull]
		private readonly IDispatchTimer _dispatchTimer;
		/// <summary>
		/// Null until the first static getter runs; kept after success so later calls await an
		/// already completed task without reloading.
		/// </summary>
		[CanBeNull]
		private Task _staticDataInitializationTask;
		private bool _disposed;
		/// <summary>
		/// Starts at DateTime.MinValue, so the first ServerLoadInfosGet call always fetches load
		/// info unless a static load has set it first.
		/// </summary>
		private DateTime _serverLoadInfoLastUpdateTime;
		[NotNull]
		private ServerInfo[] _serverInfos;
		[NotNull]
		private UpdateInfo _updateInfo;
		[NotNull]
		private string _configuration;
		[NotNull]
		private string[] _plans;
		[NotNull]
		private ServerLoadInfo[] _serverLoadInfos;

		public event EventHandler StaticDataUpdated;

		// EventHandler that raises a StaticDataUpdated event
		private void OnStaticDataUpdated([NotNull] EventArgs args)
		{
			StaticDataUpdated?.Invoke(this, args);
		}

		private readonly TimeSpan _staticDataUpdateInterval = TimeSpan.FromHours(2);
		private readonly TimeSpan _loadBalanceUpdateInterval = TimeSpan.FromMinutes(15);

		public DataService([NotNull] IDataLoader dataLoader, [NotNull] Func<IDispatchTimer> dispatchTimerFactoryDelegate, [NotNull] ITimerNotifierProvider timerNotifierProvider)
		{
			if (dataLoader == null)
			{
				throw new ArgumentNullException(nameof(dataLoader));
			}
			if (dispatchTimerFactoryDelegate == null)
			{
				throw new ArgumentNullException(nameof(dispatchTimerFactoryDelegate));
			}
			if (timerNotifierProvider == null)
			{
				throw new ArgumentNullException(nameof(timerNotifierProvider));
			}

			_dataLoader = dataLoader;
			_dispatchTimer = dispatchTimerFactoryDelegate();
			_dispatchTimer.Interval = _staticDataUpdateInterval;
			_dispatchTimer.Elapsed += DispatchTimer_Elapsed;
			// The timer is not started here; it runs only after the provider reports
			// TimerAction.Start.
			timerNotifierProvider.StaticDataTimerAction += TimerNotifierProvider_StaticDataToggleTimer;
		}

		public async Task<IpInfo> IpInfoGet(CancellationToken token)
		{
			return await _dataLoader.IpInfoGet(token);
		}

		public async Task<ServerInfo[]> ServersInfoGet(CancellationToken token)
		{
			await StaticDataInitialize(token);
			return _serverInfos;
		}

		public async Task<UpdateInfo> UpdateInfoGet(CancellationToken token)
		{
			await StaticDataInitialize(token);
			return _updateInfo;
		}

		public async Task<string> ConfigurationGet(CancellationToken token)
		{
			await StaticDataInitialize(token);
			return _configuration;
		}

		public async Task<string[]> PlansGet(CancellationToken token)
		{
			await StaticDataInitialize(token);
			return _plans;
		}

		public async Task<ServerLoadInfo[]> ServerLoadInfosGet(CancellationToken token)
		{
			// Example: a last update at 10:00 gives nextUpdateTime 10:15, so calls before 10:15
			// return the cached array and later ones fetch again.
			var nextUpdateTime = _serverLoadInfoLastUpdateTime.AddMinutes(_loadBalanceUpdateInterval.TotalMinutes);
			if (TimeService.Now >= nextUpdateTime)
			{
				var loadBalanceInfo = await _dataLoader.LoadBalanceInfoGet(token);
				_serverLoadInfos = loadBalanceInfo.ServerLoad.ToArray();
				_serverLoadInfoLastUpdateTime = TimeService.Now;
			}

			return _serverLoadInfos;
		}

		public async Task<UserProfileInfo> Authenticate([NotNull] string userName, [NotNull] SecureString password, CancellationToken token)
		{
			if (userName == null)
			{
				throw Error.ArgumentNull(nameof(userName));
			}
			if (password == null)
			{
				throw Error.ArgumentNull(nameof(password));
			}

			return await _dataLoader.Authenticate(userName, password, token);
		}

		public async Task<BillingInfo> BillingInfoGet([NotNull] string userName, [NotNull] SecureString password, CancellationToken token)
		{
			if (userName == null)
			{
				throw Error.ArgumentNull(nameof(userName));
			}
			if (password == null)
			{
				throw Error.ArgumentNull(nameof(password));
			}

			return await _dataLoader.BillingInfoGet(userName, password, token);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			// Only the managed timer needs releasing, so the finalizer path (disposing false) just
			// marks the object disposed.
			if (disposing)
			{
				_dispatchTimer?.Dispose();
			}

			_disposed = true;
		}

		~DataService()
		{
			Dispose(false);
		}

		private void TimerNotifierProvider_StaticDataToggleTimer(object sender, StaticDataTimerEventArgs staticDataTimerToggleEventArgs)
		{
			if (staticDataTimerToggleEventArgs.TimerAction == TimerAction.Start)
			{
				_dispatchTimer.Start();
				return;
			}

			if (staticDataTimerToggleEventArgs.TimerAction == TimerAction.Stop)
			{
				_dispatchTimer.Stop();
			}
		}

		private async Task StaticDataInitialize(CancellationToken token)
		{
			if (_staticDataInitializationTask == null || _staticDataInitializationTask.IsCanceled || _staticDataInitializationTask.IsFaulted)
			{
				// The first caller's token is captured in the shared task; if it cancels, the task
				// turns canceled and the next caller starts a new load.
				_staticDataInitializationTask = StaticDataLoad(false, token);
			}

			await _staticDataInitializationTask;
		}

		private async Task StaticDataLoad(bool isRaiseEventNeeded, CancellationToken token)
		{
			var staticData = await _dataLoader.StaticDataGet(token);
			StaticDataPopulateProperties(staticData);
			// Static data carries server load too, so its timestamp is reset here and
			// ServerLoadInfosGet treats that load as fresh for fifteen minutes.
			_serverLoadInfoLastUpdateTime = TimeService.Now;

			if (isRaiseEventNeeded)
			{
				OnStaticDataUpdated(EventArgs.Empty);
			}
		}

		private void StaticDataPopulateProperties([NotNull] StaticData staticData)
		{
			_updateInfo = staticData.UpdateInfo;
			_configuration = staticData.Config;
			// Null lists become empty arrays, so these fields hold arrays rather than null after a
			// load; UpdateInfo comes from the concrete StaticData subtype's override.
			_plans = staticData.Plans?.ToArray() ?? new string[0];
			_serverInfos = staticData.Servers?.ToArray() ?? new ServerInfo[0];
			_serverLoadInfos = staticData.ServerLoadInfos?.ToArray() ?? new ServerLoadInfo[0];
		}

		private async void DispatchTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				// Exceptions are caught because this handler is async void; the timer reload
				// passes no token and raises StaticDataUpdated only after the fields are
				// refreshed.
				await StaticDataLoad(true, CancellationToken.None);
			}
			catch (Exception exception)
			{
				MessageService.Log("ENG.DA.100008", exception);
			}
		}
	}
}
