using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;



namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    public abstract class VpnClient : IDisposable
    {
        #region Data

        private bool _isDisposed;

        #endregion

        public abstract Task ConnectAsync(IVpnEndPoint vpnEndpoint, Dictionary<string, object> parameters, CancellationToken cancellationToken);

        /// <summary>
        /// Asynchronously disconnect to the peer
        /// </summary>
        public abstract Task DisconnectAsync();

        protected IDispatcherFacade DispatcherFacade { get; }

        protected ILoggerFacade LoggerFacade { get; }

        #region Events

        /// <summary>
        /// Virtual so a derived client can route subscriptions elsewhere, but then
        /// OnConnectionInterrupted must be overridden too or it raises nothing.
        /// </summary>
        public virtual event EventHandler<ConnectionInterruptedEventArgs> ConnectionInterrupted;

        protected virtual void OnConnectionInterrupted(ConnectionInterruptedEventArgs args)
        {
            // Raised on the calling thread; handlers needing the UI thread must marshal through
            // DispatcherFacade themselves.
            ConnectionInterrupted?.Invoke(this, args);
        }

        #endregion

        #region Construction


        /// <summary>
        /// Both facades are required; a null for either fails construction before any state is set.
        /// </summary>
        public VpnClient(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade)
        {
            if (dispatcherFacade == null) throw new ArgumentNullException(nameof(dispatcherFacade));
            if (loggerFacade == null) throw new ArgumentNullException(nameof(loggerFacade));

            DispatcherFacade = dispatcherFacade;
            LoggerFacade = loggerFacade;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Frees, releases, or resets unmanaged resources.
        /// </summary>
        /// <remarks>DO NOT make this method Virtual.
        /// A derived class should not be able to override this method.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allow Dispose method to get called even if we forget to do it manually
        /// </summary>
        ~VpnClient()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal for readability and maintainability.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // Guards against running OnDispose twice when Dispose is called repeatedly.
            if (_isDisposed) return;
            // The flag is set only after OnDispose returns, so if it throws, a later Dispose
            // retries the clean-up.
            OnDispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// Derived clients release resources here; when disposing is false this runs on the
        /// finalizer thread and must not touch other managed objects.
        /// </summary>
        protected virtual void OnDispose(bool disposing)
        {
        }

        #endregion
    }
}
