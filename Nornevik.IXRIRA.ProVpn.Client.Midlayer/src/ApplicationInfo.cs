using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    /// <summary>
    /// Provider of information about the application (e.g. product name).
    /// </summary>
    internal class ApplicationInfo : IApplicationInfo
    {
        private string _productName;
        private readonly Version _productVersion;
        private readonly IInteropGet _nativeGet;

        public ApplicationInfo(IInteropGet nativeGet)
        {
            if (nativeGet == null)
                throw new ArgumentNullException("nativeGet");

            _nativeGet = nativeGet;
            // The short version string must parse as System.Version, or construction throws.
            _productVersion = new Version(nativeGet.BundleInfo("CFBundleShortVersionString"));
        }

        /// <summary>
        /// Commandline arguments provider.
        /// </summary>
        public IApplicationArgs Arguments
        {
            get { return new ApplicationArgs(); }
        }

        /// <summary>
        /// Gets the company name.
        /// </summary>
        public string CompanyName
        {
            get { return Constants.CompanyName; }
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName
        {
            // The name is fetched from the native side on first use and cached; a null answer is
            // fetched again on each call.
            get { return _productName ?? (_productName = _nativeGet.BundleInfo("CFBundleName")); }
        }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        public string ProductVersion
        {
            get { return _productVersion.ToString(); }
        }

        /// <summary>
        /// Gets the product version (integer edition).
        /// </summary>
        public Version Version
        {
            get { return _productVersion; }
        }

        /// <summary>
        /// Gets the type of product we are running
        /// </summary>
        public Product Product
        {
            get { return Product.Ixrira; }
        }
    }
}
