/*
 * Queries the native host for bundle values, process arguments, resource and library paths,
 * architecture and OS version strings.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public interface IInteropGet
    {
        #region Methods

        string BundleInfo(string key);

        string[] ProcessInfoArguments();

        string ResourcePath(string fileName, string subPath);

        string UserLibraryPath();
        string SystemArchitecture();
        string OSVersion();
        #endregion
    }
}
