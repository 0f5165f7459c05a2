/*
 * Target platform: 32- or 64-bit Windows, or 64-bit macOS.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public enum Platform
    {
        Win32,
        Win64,
        Osx64
    }
}
