using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Nornevik.Util.Cryptography
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// A plain managed copy of the secure string's text; null for null.
        /// </summary>
        public static string ToUnsecureString(this SecureString value)
        {
            if (value == null)
                return null;

            var pointer = IntPtr.Zero;
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
