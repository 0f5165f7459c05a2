/*
 * Keeps two IP-info snapshots, IpInfoOriginal and IpInfoVpn, each filled from the data service's
 * IpInfoGet result after conversion to the engine IpInfo type. Either property logs and then
 * raises its change event only when the IP address differs. The fetch-try methods turn any failure
 * or cancellation into a null snapshot, while InitializeAsync lets errors reach its caller. After
 * NetworkStatusChangedEventSubscribe, network availability drives the original snapshot: becoming
 * available starts a cancellable refetch, and losing the network cancels it and clears the value.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;
using IpInfo = Nornevik.IXRIRA.ProVpn.Client.Engine.Entities.IpInfo;
using IpInfoData = Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities.IpInfo;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	internal class DiagnosticsManager: IDiagnosticsManager,IIpInfoProvider
	{
		#region Class Members

		private readonly IDataService _dataService;
		private readonly INetworkStatus _networkStatus;
		private IpInfo _ipInfoOriginal;
		private IpInfo _ipInfoVpn;
		/// <summary>
		/// Created up front so that a network-loss event arriving before any available event can
		/// still call Cancel on it.
		/// </summary>
		private CancellationTokenSource _networkAvailableCancellationTokenSource = new CancellationTokenSource();

		#endregion

		#region Events

		/// <summary>
		/// Forwards subscriptions to IpInfoOriginalChanged, so IIpInfoProvider users hear only
		/// about the original snapshot, matching the interface's IpInfo property.
		/// </summary>
		event EventHandler IIpInfoProvider.IpInfoChanged
		{
			add
			{
				IpInfoOriginalChanged+=value;
			}
			remove
			{
				IpInfoOriginalChanged-=value;
			}
		}

		public event EventHandler IpInfoOriginalChanged;

		public event EventHandler IpInfoVpnChanged;
		#endregion

		#region Constructors

		public DiagnosticsManager(IDataService dataService, INetworkStatus networkStatus)
		{
			if (dataService == null)
			{
				throw Error.ArgumentNull(nameof(dataService));
			}
			if (networkStatus == null)
			{
				throw Error.ArgumentNull(nameof(networkStatus));
			}

			_dataService=dataService;
			_networkStatus=networkStatus;
		}
		#endregion


		#region Properties

		public IpInfo IpInfoOriginal
		{
			get
			{
				return _ipInfoOriginal;
			}
			private set
			{
				// Only IpAddress is compared, so a new object with the same address but a
				// different Country is not stored and raises no event. A null value and an IpInfo
				// whose IpAddress is null also count as equal.
				if (_ipInfoOriginal?.IpAddress != value?.IpAddress)
				{
					_ipInfoOriginal=value;
					// The field is assigned before raising because the log step reads the field.
					OnIpInfoOriginalChanged(EventArgs.Empty);
				}
			}
		}

		public IpInfo IpInfoVpn
		{
			get
			{
				return _ipInfoVpn;
			}
			private set
			{
				if (_ipInfoVpn?.IpAddress != value?.IpAddress)
				{
					_ipInfoVpn=value;
					OnIpInfoVpnChanged(EventArgs.Empty);
				}
			}
		}

		IpInfo IIpInfoProvider.IpInfo => IpInfoOriginal;

		#endregion

		#region Events Raising

		private void OnIpInfoOriginalChanged(EventArgs args)
		{
			LogIpInfoOriginalChanged();
			IpInfoOriginalChanged?.Invoke(this, args);
		}

		private void OnIpInfoVpnChanged(EventArgs args)
		{
			LogIpInfoVpnChanged();
			IpInfoVpnChanged?.Invoke(this, args);
		}
		#endregion

		#region Utilities

		#region Public Methods

		/// <summary>
		/// Unlike the fetch-try methods, a failure or cancellation of IpInfoGet propagates here and
		/// leaves the snapshot unchanged.
		/// </summary>
		public async Task InitializeAsync(CancellationToken token)
		{
			var ipInfoData = await _dataService.IpInfoGet(token);
			IpInfoOriginal=IpInfo.FromIpInfo(ipInfoData);
		}

		public async Task IpInfoVpnFetchTryAsync(CancellationToken token)
		{
			var ipInfo = await IpInfoGetTry(token);
			// A failed or cancelled fetch yields null, which clears any earlier snapshot and
			// raises IpInfoVpnChanged if one was set.
			IpInfoVpn=ipInfo!=null ? IpInfo.FromIpInfo(ipInfo) : null;
			
		}

		public async Task IpInfoOriginalFetchTryAsync(CancellationToken token)
		{
			var ipInfo = await IpInfoGetTry(token);
			IpInfoOriginal=ipInfo!=null ? IpInfo.FromIpInfo(ipInfo) : null;
		}

		public void IpInfoVpnClear()
		{
			IpInfoVpn=null;
		}

		public void IpInfoOriginalClear()
		{
			IpInfoOriginal=null;
		}

		public void NetworkStatusChangedEventSubscribe()
		{
			_networkStatus.NetworkStatusChanged+=NetworkStatus_OnNetworkChanged;
		}

		public void NetworkStatusChangedEventUnsubscribe()
		{
			_networkStatus.NetworkStatusChanged-=NetworkStatus_OnNetworkChanged;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Returns null instead of throwing. Cancellation and other exceptions are logged under
		/// different messages, and only the second includes the exception.
		/// </summary>
		private async Task<IpInfoData> IpInfoGetTry(CancellationToken token)
		{
			IpInfoData ipInfo = null;
			try
			{
				ipInfo=await _dataService.IpInfoGet(token);
			}
			catch (OperationCanceledException)
			{
				MessageService.Log("ENG.DIAG.100006");
			}
			catch (Exception exception)
			{
				MessageService.Log("ENG.DIAG.000001", exception);
			}

			return ipInfo;
		}

		private void LogIpInfoOriginalChanged()
		{
			if (_ipInfoOriginal?.IpAddress != null)
			{
				MessageService.Log("ENG.DIAG.000002",_ipInfoOriginal.IpAddress, _ipInfoOriginal.Country);
			}
			else
			{
				MessageService.Log("ENG.DIAG.000003");
			}
		}

		private void LogIpInfoVpnChanged()
		{
			if (_ipInfoVpn?.IpAddress != null)
			{
				MessageService.Log("ENG.DIAG.000004",_ipInfoVpn.IpAddress, _ipInfoVpn.Country);
			}
			else
			{
				MessageService.Log("ENG.DIAG.000005");
			}
		}
		#endregion
		#endregion


		#region Event Handling

		/// <summary>
		/// This is an async void handler, but IpInfoOriginalFetchTryAsync swallows its own errors.
		/// Losing the network cancels a fetch still running and clears the original IP at once
		/// rather than keeping a stale one.
		/// </summary>
		private async void NetworkStatus_OnNetworkChanged(object sender, NetworkStatusChangedEventArgs args)
		{
			if (args.IsAvailable)
			{
				// A cancelled source cannot be reused, so each available event creates a fresh
				// one; a later loss cancels the token of this most recent fetch.
				_networkAvailableCancellationTokenSource = new CancellationTokenSource();
				await IpInfoOriginalFetchTryAsync(_networkAvailableCancellationTokenSource.Token);
			}
			else
			{
				// Cancelling makes IpInfoGetTry log and return null, so the interrupted fetch also
				// leaves the snapshot null.
				_networkAvailableCancellationTokenSource.Cancel();
				IpInfoOriginalClear();
			}
		}
		#endregion
	}
}
