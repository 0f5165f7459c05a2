/*
 * Declares the native host functions the managed layer calls to read values such as bundle
 * entries, process arguments, resource and library paths, CPU architecture and OS version; none of
 * them has a managed body.
 */
using System.Runtime.CompilerServices;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    /// <summary>
    /// Marking each method InternalCall makes the runtime bind it to a native implementation rather
    /// than run managed code.
    /// </summary>
    static class NativeGet
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string BundleInfo(string key);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string[] ProcessInfoArguments();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string ResourcePath(string fileName, string subPath);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string UserLibraryPath();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string SystemArchitecture();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern string OSVersion();
    }
}
