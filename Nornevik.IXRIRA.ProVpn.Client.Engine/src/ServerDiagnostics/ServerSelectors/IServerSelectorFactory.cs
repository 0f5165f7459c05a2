namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
    /// <summary>
    /// ServerSelector Factory interface
    /// </summary>
    internal interface IServerSelectorFactory
    {
        /// <summary>
        /// Gets a ServerSelector instance
        /// </summary>
        /// <param name="selectionMode">SelectionMode</param>
        /// <param name="options">Options</param>
        /// <returns>ServerSelector</returns>
        ServerSelector ServerSelectorGet(SelectionMode selectionMode, ServerSelectorOptions options);
    }
}
