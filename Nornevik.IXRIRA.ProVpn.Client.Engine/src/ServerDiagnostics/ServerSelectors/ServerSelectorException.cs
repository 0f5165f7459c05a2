/*
 * Exception type with the standard constructor set, including serialization. PerformTest throws
 * it, wrapping every per-server failure in an AggregateException, when no server could be pinged.
 */
using System;
using System.Runtime.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors
{
	internal class ServerSelectorException : Exception
	{
		public ServerSelectorException()
		{ }

		public ServerSelectorException(string message)
			: base(message)
		{ }

		public ServerSelectorException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public ServerSelectorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
