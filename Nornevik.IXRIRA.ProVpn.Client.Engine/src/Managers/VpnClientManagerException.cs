#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
	/// <summary>
	/// Raised for failures inside the VPN client manager.
	/// </summary>
	internal class VpnClientManagerException:Exception
	{
		#region Constructors

		public VpnClientManagerException() {}

		public VpnClientManagerException(string message) : base(message) {}

		public VpnClientManagerException(string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Passes info and context to the base constructor, so a deserialized instance keeps its
		/// message and inner exception.
		/// </summary>
		protected VpnClientManagerException(SerializationInfo info, StreamingContext context) : base(info, context) {}
		#endregion

	}
}
