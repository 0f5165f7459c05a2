using System;

namespace Nornevik.Ixrira.Vpn.Client.Messages
{
    /// <summary>
    /// Resolves message ids to log entries and user-facing content; MessageService forwards every
    /// call to one instance.
    /// </summary>
    public interface IMessageManager
    {
        void MessageValueOverrideRepositorySet(IMessageValueOverrideRepository repository);

        void MessageRepositoryRegister(IMessageRepository messageRepository);

        MessageContent MessageContentGet(string id, params object[] args);

        void DiagnosticsLog(string id, params object[] args);

        void Log(string id, params object[] args);

        void Log(string id, Exception exception, params object[] args);

        void Log(ExceptionBase exception);
    }
}
