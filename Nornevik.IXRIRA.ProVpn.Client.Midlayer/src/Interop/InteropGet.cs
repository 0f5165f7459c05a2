/*
 * Exposes the static NativeGet queries through the IInteropGet interface, so callers can depend on
 * an instance. Most calls return the native result unchanged. SystemArchitecture and OSVersion
 * instead throw InvalidDataException, naming the method, when the native side returns null.
 */
using System.IO;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
	public class InteropGet : IInteropGet
	{
		public string BundleInfo(string key)
		{
			return NativeGet.BundleInfo(key);
		}

		public string[] ProcessInfoArguments()
		{
			return NativeGet.ProcessInfoArguments();
		}

		public string ResourcePath(string fileName, string subPath)
		{
			return NativeGet.ResourcePath(fileName, subPath);
		}

		public string UserLibraryPath()
		{
			return NativeGet.UserLibraryPath();
		}

		public string SystemArchitecture()
		{
			string systemArchitecture = NativeGet.SystemArchitecture();
			if (systemArchitecture == null)
			{
				throw new InvalidDataException(nameof(SystemArchitecture));
			}
			
			return systemArchitecture;
		}

		public string OSVersion()
		{
			string osVersion = NativeGet.OSVersion();
			if (osVersion == null)
			{
				throw new InvalidDataException(nameof(OSVersion));
			}

			return osVersion;
		}
	}
}
