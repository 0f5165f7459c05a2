/*
 * Parses a pipe-separated response into a status part and a result part.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
	using System;
	using JetBrains.Annotations;

	internal class PptpResult
	{
		private readonly string _status;
		private readonly string _result;

		public string Status
		{
			get { return _status; }
		}

		public string Result
		{
			get { return _result; }
		}

		public PptpResult([NotNull] string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}
			if (string.IsNullOrWhiteSpace(data))
			{
				throw new ArgumentException(nameof(data));
			}

			// Example: "ok|done|x" splits into three parts, giving Status "ok" and Result "done";
			// parts after the second are ignored, and a string without a pipe throws.
			var dataParts = data.Split('|');
			if (dataParts.Length < 2)
			{
				throw new ArgumentException("data split missmatch");
			}

			_status = dataParts[0];
			_result = dataParts[1];
		}
	}
}
