using System.Collections.Generic;

namespace Nornevik.Ixrira.Vpn.Client.Messages
{
    /// <summary>
    /// Supplies replacement field values for a message; null or empty means none.
    /// </summary>
    public interface IMessageValueOverrideRepository
    {
        IEnumerable<MessageValueOverride> MessageValueOverridesGet(string messageId);
    }
}
