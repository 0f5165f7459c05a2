/*
 * Describes the running application: its arguments, company, product name and version, and which
 * Product variant it is, from the enum below.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IApplicationInfo
    {
        IApplicationArgs Arguments { get; }

        string CompanyName { get; }

        string ProductName { get; }

        string ProductVersion { get; }

        Product Product { get; }
    }

    public enum Product
    {
        Ixrira,
        Avg
    }
}
