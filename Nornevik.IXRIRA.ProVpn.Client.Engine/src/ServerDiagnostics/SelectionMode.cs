/*
 * Server selection modes; None is the first value, so default(SelectionMode) is None.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics
{
    public enum SelectionMode
    {
        None,

        Privacy,

        Location,

        AntiCensorship
    }
}
