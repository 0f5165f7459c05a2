using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Factory
{
    /// <summary>
    /// Server Selector Strategy Factory interface
    /// </summary>
    internal interface IServerSelectorStrategyFactory
    {
        /// <summary>
        /// Gets a ServerSelectorStrategy instance
        /// </summary>
        /// <param name="selectionMode">SelectionMode</param>
        /// <param name="options">Options</param>
        /// <returns>ServerSelectorStrategy</returns>
        IServerSelectorStrategy GetInstance(SelectionMode selectionMode, ServerSelectorOptions options);
    }
}
