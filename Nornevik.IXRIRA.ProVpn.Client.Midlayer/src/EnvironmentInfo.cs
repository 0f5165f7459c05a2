using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    /// <summary>
    /// Provider of information about software/hardware environment we are running on.
    /// </summary>
    public class EnvironmentInfo : IEnvironmentInfo
    {
        /// <summary>
        /// Operating system name and type always report the same fixed value.
        /// </summary>
        private const string OperatingSystemNameOSX = "Mac OS X";

        // The operating system platform needed for downloading the appropriate components files 
        private const string OperatingSystemPlatform64bit = "osx64";

        private const string OperatingSystemPlatform32bit = "osx32";
        private readonly string _operatingSystemArchitecture;
        private readonly string _operatingSystemVersion;

        public EnvironmentInfo(IInteropGet nativeGet)
        {
            if (nativeGet == null)
                throw new ArgumentNullException("nativeGet");
            
            // Both values are read once at construction and never refreshed.
            _operatingSystemArchitecture = nativeGet.SystemArchitecture();
            _operatingSystemVersion = nativeGet.OSVersion();
        }

        /// <summary>
        /// Name of the operating system.
        /// </summary>
        public string OperatingSystemName
        {
            get { return OperatingSystemNameOSX; }
        }

        /// <summary>
        /// Name of the type of operating system.
        /// </summary>
        public string OperatingSystemTypeName
        {
            get { return OperatingSystemNameOSX; }
        }

        /// <summary>
        /// Architecture of the operating system.
        /// </summary>
        public string OperatingSystemArchitecture
        {
            get { return _operatingSystemArchitecture; }
        }

        /// <summary>
        /// Version of the operating system.
        /// </summary>
        public string OperatingSystemVersion
        {
            get { return _operatingSystemVersion; }
        }

        public Platform Platform
        {
            // The platform is fixed regardless of the reported architecture or version.
            get { return Platform.Osx64; }
        }
    }
}
