namespace Nornevik.Ixrira.Vpn.Client.Messages
{
    /// <summary>
    /// An external source of messages; both calls return null for an id the repository does not
    /// hold.
    /// </summary>
    public interface IMessageRepository
    {
        MessageContent MessageContentGet(string id, params object[] args);

        LogEntry LogEntryGet(string id);
    }
}
