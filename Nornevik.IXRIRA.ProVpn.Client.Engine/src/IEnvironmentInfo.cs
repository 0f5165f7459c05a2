/*
 * Reports the operating system's name, type, version and architecture as strings, plus the
 * Platform enum value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IEnvironmentInfo
    {
        string OperatingSystemName { get; }

        string OperatingSystemTypeName { get; }

        string OperatingSystemVersion { get; }

        string OperatingSystemArchitecture { get; }

        Platform Platform { get; }
    }
}
