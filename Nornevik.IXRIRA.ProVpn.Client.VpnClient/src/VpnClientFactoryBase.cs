using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;



namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    /// <summary>
    /// Provides a base class for other <see cref="IVpnClientFactory"/> to implement.
    /// </summary>
    public abstract class VpnClientFactoryBase : IVpnClientFactory
    {
        /// <summary>
        /// Kept by each factory, so every factory registers its repository on its first Create;
        /// the flag is not synchronized.
        /// </summary>
        internal bool IsMessageRepositoryRegistered;

        public abstract string Id { get; }
        public abstract string DisplayName { get; }

        public VpnClient Create(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade)
        {
            if (dispatcherFacade == null) throw Error.ArgumentNull(nameof(dispatcherFacade));
            if (loggerFacade == null) throw Error.ArgumentNull(nameof(loggerFacade));


            // Registration happens before the client is built so its messages can be resolved as
            // soon as it exists.
            MessageRepositoryRegister();


            return CreatePerform(dispatcherFacade, loggerFacade);
        }


        #region helpers

        protected abstract VpnClient CreatePerform(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade);
        protected abstract IMessageRepository MessageRepositoryGet();

        private void MessageRepositoryRegister()
        {
            if (IsMessageRepositoryRegistered) return;

            IMessageRepository messageRepository = MessageRepositoryGet();
            // A null repository is skipped, yet the flag is still set, so no later Create of this
            // factory tries again.
            if (messageRepository != null)
                MessageService.MessageRepositoryRegister(messageRepository);

            IsMessageRepositoryRegistered = true;
        }

        #endregion
    }
}
