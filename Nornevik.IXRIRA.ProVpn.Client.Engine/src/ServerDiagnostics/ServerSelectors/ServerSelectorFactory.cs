using System.ComponentModel;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
    /// <summary>
    /// The factory class to create the server selector based on the mode
    /// </summary>
    internal class ServerSelectorFactory : IServerSelectorFactory
    {
        /// <summary>
        /// The private field to hold the abstract of factory class to create tests
        /// </summary>
        private readonly ITestFactory _testFactory;

        /// <summary>
        /// The constructor to initialize a new instance of  the <see cref="ServerSelectorFactory" /> class
        /// </summary>        
        /// <param name="testFactory">Abstract of factory class to create tests</param>
        public ServerSelectorFactory(ITestFactory testFactory)
        {
            if (testFactory == null)
            {
                throw Error.ArgumentNull(nameof(testFactory));
            }
            _testFactory = testFactory;
        }

        /// <summary>
        /// Get the server selector based on the mode
        /// </summary>        
        /// <param name="selectionMode">mode for which mode the server selector creates</param>
        /// <param name="options">Options to create server selector</param>                
        public ServerSelector ServerSelectorGet(SelectionMode selectionMode, ServerSelectorOptions options)
        {
            // The test factory was checked in the constructor, so only options needs checking per
            // call.
            if (options == null)
            {
                throw Error.ArgumentNull(nameof(options));
            }

            ServerSelector serverSelector;
            switch (selectionMode)
            {
                case SelectionMode.AntiCensorship:
                    serverSelector = new AntiCensorshipModeServerSelector(_testFactory, options);
                    break;
                case SelectionMode.Location:
                    serverSelector = new LocationModeServerSelector(_testFactory, options);
                    break;
                case SelectionMode.Privacy:
                    serverSelector = new PrivacyModeServerSelector(_testFactory, options);
                    break;
                default:
                    // Undefined enum values, such as a cast integer, end up here instead of
                    // returning a null selector.
                    throw new InvalidEnumArgumentException(nameof(selectionMode));
            }

            return serverSelector;
        }
    }
}
