/*
 * Adapts an event-driven process manager to the task-based VpnClient contract. ConnectAsync and
 * DisconnectAsync each create a TaskCompletionSource, subscribe to the manager's completion event,
 * start the operation and return a task that the completion handler settles; a continuation then
 * unsubscribes. Log forwarding starts with a connect and runs until a failed connect or any
 * finished disconnect. The interruption watch is attached only after a successful connect.
 * Cancelling a connect asks the manager to stop, and the manager's completion event then settles
 * the task. The factory gives every client the same manager, so each handler added here must be
 * removed again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
    internal class OpenVpnClient : Client.VpnClient.VpnClient
	{
        // ===========================================================
        //  VARIABLES
        // ===========================================================
		private IVpnClientProcessManager _processManager;
        /// <summary>
        /// Settled by ConnectingCompletedHandler and replaced on each ConnectAsync, so only the
        /// latest connect is completed.
        /// </summary>
        private TaskCompletionSource<bool> _connectTaskCompletionSource;
        /// <summary>
        /// Settled by DisconnectingCompletedHandler and replaced on each DisconnectAsync.
        /// </summary>
        private TaskCompletionSource<bool> _disconnectTaskCompletionSource;
        /// <summary>
        /// Links the connect token to ConnectingCancelledHandler; it is disposed when the connect
        /// ends or in OnDispose.
        /// </summary>
        private CancellationTokenRegistration _cancellationTokenRegistration;
        private bool _isDisposed;
        
        // ===========================================================
        //  CONSTRUCTOR
        // ===========================================================
        public OpenVpnClient(IVpnClientProcessManager processManager, IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade) : base(dispatcherFacade, loggerFacade)
	    {
	        if (processManager == null)
	        {
	            throw new ArgumentNullException(nameof(processManager));
	        }

	        _processManager = processManager;
	    }

        // ===========================================================
        //  METHODS: Protected
        // ===========================================================
        protected override void OnDispose(bool disposing)
        {
            // Safe to call twice; only the first call releases the cancellation registration and
            // the handlers on the shared process manager.
            if (_isDisposed)
            {
                return;
            }

            // Handlers are removed only when disposing is true; with false the object is just
            // marked as disposed.
            if (disposing)
            {
                _cancellationTokenRegistration.Dispose();
                _processManager.VpnLog -= VpnLogHandler;
                _processManager.ConnectionInterrupted -= ConnectionInterruptedHandler;
            }

            _isDisposed = true;
        }

        // ===========================================================
        //  METHODS: Public
        // ===========================================================
        public override Task ConnectAsync(IVpnEndPoint vpnEndpoint, Dictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            LogInterClientCommsInfo("Engine => OpenVpnClient::Connect.");
            
            // A token that is already cancelled throws before anything is subscribed or started.
            cancellationToken.ThrowIfCancellationRequested();

            // Setup up call back.
            this._connectTaskCompletionSource = new TaskCompletionSource<bool>();

            // Register cancellation.
            this._cancellationTokenRegistration = cancellationToken.Register(ConnectingCancelledHandler);

            // Subscribe to Connection status changes
            _processManager.VpnLog += VpnLogHandler;
            // Subscribing before InitiateConnect means a completion raised during that call is not
            // missed.
            _processManager.ConnectingCompleted += ConnectingCompletedHandler;

            // Initiate connect.
            _processManager.InitiateConnect(vpnEndpoint, parameters);

            // The continuation runs whether the attempt succeeded, failed or was cancelled. Unwrap
            // then yields the original task, so callers see its result, exception or cancellation.
            // Only RanToCompletion attaches the interruption watch; any other outcome removes the
            // log forwarding added above.
            return _connectTaskCompletionSource.Task.ContinueWith(t =>
            {
	            _processManager.ConnectingCompleted -= ConnectingCompletedHandler;
	            // Disposing the registration here stops a later cancel of the token from asking
	            // the manager to cancel a connect that has already finished.
	            _cancellationTokenRegistration.Dispose();

	            if (t.Status == TaskStatus.RanToCompletion)
	            {
		            // Success - or was previously completed.
		            _processManager.ConnectionInterrupted += ConnectionInterruptedHandler;

	            }
	            else
	            {
		            _processManager.VpnLog -= VpnLogHandler;
	            }
	            return t;
            })
                .Unwrap();
        }

		public override Task DisconnectAsync()
        {
            LogInterClientCommsInfo("Engine => OpenVpnClient::Disconnect.");

            // Setup up call back.
            _disconnectTaskCompletionSource = new TaskCompletionSource<bool>();

            // Subscribe to Disconnection status changes
            _processManager.DisconnectingCompleted += DisconnectingCompletedHandler;

            // Initiate disconnect.
            _processManager.InitiateDisconnect();

            // Log forwarding and the interruption watch stop only when disconnect finishes,
            // whatever the result.
            return _disconnectTaskCompletionSource.Task.ContinueWith(t =>
            {
	            _processManager.DisconnectingCompleted -= DisconnectingCompletedHandler;
                _processManager.VpnLog -= VpnLogHandler;
                _processManager.ConnectionInterrupted -= ConnectionInterruptedHandler;
                // Returning t and unwrapping keeps the disconnect task's outcome, including the
                // exception from a failed disconnect.
                return t;
            })
                .Unwrap();
        }

        // ===========================================================
        //  METHODS: Event Handlers
        // ===========================================================
		private void ConnectingCompletedHandler(object sender, ConnectingCompletedEventArgs e)
		{
			// A cancelled result also has no error id, so IsCancelled must be tested before
			// IsSuccess or the cancel would count as success.
			if (e.IsCancelled)
			{
				LogInterClientCommsInfo("OpenVpnClient::Connect; Cancelled.");

			    // The Try calls ignore a second completion, and the null check covers an event
			    // that arrives before any connect was started.
			    _connectTaskCompletionSource?.TrySetCanceled();
			}
			else if (e.IsSuccess)
			{
				LogInterClientCommsInfo("OpenVpnClient::Connect; Success.");

                _connectTaskCompletionSource?.TrySetResult(e.IsSuccess);
            }
            else if (e.ErrorLogId == MessageIds.AuthFailed)
			{
				LogInterClientCommsInfo($"OpenVpnClient::Connect; Vpn Authentication Exception: {e.ErrorLogId}");

                _connectTaskCompletionSource?.TrySetException(new VpnClientAuthenticationFailedException(e.ErrorLogId));
            }
            else
            {
                LogInterClientCommsInfo($"OpenVpnClient::Connect; Exception: {e.ErrorLogId}");

                _connectTaskCompletionSource?.TrySetException(new VpnClientException(e.ErrorLogId, false));
            }
        }

        /// <summary>
        /// Runs when the connect token is cancelled. It only asks the manager to stop, and the task
        /// stays pending until ConnectingCompleted arrives.
        /// </summary>
        private void ConnectingCancelledHandler()
        {
            LogInterClientCommsInfo("OpenVpnClient::Connect; Cancel.");
            _processManager.InitiateConnectCancel();
        }

		/// <summary>
		/// Unsubscribing first means one interruption is reported once; the next successful connect
		/// attaches the handler again.
		/// </summary>
		private void ConnectionInterruptedHandler(object sender, ConnectionInterruptedEventArgs e)
		{
			LogInterClientCommsInfo("OpenVpnClient => VpnClient::ConnectionInterrupted.");
			_processManager.ConnectionInterrupted -= ConnectionInterruptedHandler;
			OnConnectionInterrupted(e);
		}

		/// <summary>
		/// Every failed disconnect maps to the same fixed error id, whatever the manager reported.
		/// </summary>
		private void DisconnectingCompletedHandler(object sender, DisconnectingCompletedEventArgs e)
		{
			if (e.IsSuccess)
			{
				LogInterClientCommsInfo("OpenVpnClient::Disconnect; Success.");

                _disconnectTaskCompletionSource?.TrySetResult(true);
			}
            else
            {
	            LogInterClientCommsInfo("OpenVpnClient::Disconnect; Exception.");

                _disconnectTaskCompletionSource?.TrySetException(new VpnClientException("ENG.VPN.100002"));
            }
        }

        /// <summary>
        /// Forwards each process log line to the logger facade passed to the base constructor.
        /// </summary>
        private void VpnLogHandler(object sender, VpnLogEventArgs e)
        {
            LoggerFacade.Log(e.Message);
        }
        
        // ===========================================================
        //  LOGGING
        // ===========================================================
    	private static void LogInterClientCommsInfo(string message)
		{
			LoggerService.Debug(OpenVpnLogs.Category, message);
		}
	}
}
