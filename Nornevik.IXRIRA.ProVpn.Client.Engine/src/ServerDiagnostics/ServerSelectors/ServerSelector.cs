using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
    /// <summary>
    /// The Base class to select the server
    /// </summary>
    internal abstract class ServerSelector
    {
        /// <summary>
        /// The constructor to initialize a new instance of  the <see cref="ServerSelector" /> class
        /// </summary>
        /// <param name="testFactory">Abstract of factory class to create tests</param>
        /// <param name="options">opetions to initialize the object</param>
        /// <exception cref="ArgumentNullException">If nay parameter provided null</exception>
        protected ServerSelector(ITestFactory testFactory, ServerSelectorOptions options)
        {
            // Both dependencies are validated once here, so derived selectors can use TestFactory
            // and Options without null checks.
            if (testFactory == null)
            {
                throw Error.ArgumentNull(nameof(testFactory));
            }

            if (options == null)
            {
                throw Error.ArgumentNull(nameof(options));
            }

            // Both are kept as get-only properties, so a selector stays bound to one factory and
            // one options instance for its whole life.
            TestFactory = testFactory;
            Options = options;
        }

        /// <summary>
        /// Propoerty for holding the options given while initializing the object
        /// </summary>
        protected ServerSelectorOptions Options { get; }

        /// <summary>
        /// Property for holding the Abstraction of factory class to create tests
        /// </summary>
        protected ITestFactory TestFactory { get; }

        /// <summary>
        /// Select the best server based on the mode selected 
        /// </summary>
        /// <param name="cancellationToken">The cancellation token instance</param>
        /// <returns>Returns the best server</returns>
        public abstract Task<Server> ServerSelectAsync(CancellationToken cancellationToken);                   
    }
}
