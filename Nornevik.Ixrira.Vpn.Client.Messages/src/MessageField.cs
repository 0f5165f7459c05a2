namespace Nornevik.Ixrira.Vpn.Client.Messages
{
    /// <summary>
    /// The fields of a message's content that an override can replace.
    /// </summary>
    public enum MessageField
    {
        Title,
        Text,
        Info,
        HelpUrl
    }
}
