/*
 * Measures how long an HTTP GET of a fixed-size payload file from a given server takes. The
 * constructor validates the options once, and each RunAsync builds the payload URI from the server
 * address and times a single request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class DownloadTest : ITest<TimeSpan>
	{
		#region Fields

		private readonly IHttpClient _httpClient;

		private readonly DownloadTestOptions _options;

		/// <summary>
		/// Maps each payload size to the file name stem on the server. A payload value without an
		/// entry makes the lookup in FilenameFromPayloadCreate throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<DownloadTestPayload, string> PayloadFilenames = new Dictionary
			<DownloadTestPayload, string>
		{
			{DownloadTestPayload.KiB_100, "100KB"},
			{DownloadTestPayload.KiB_250, "250KB"},
			{DownloadTestPayload.KiB_500, "500KB"},
			{DownloadTestPayload.KiB_1024, "1MB"},
			{DownloadTestPayload.KiB_2048, "2MB"},
			{DownloadTestPayload.KiB_5120, "5MB"},
			{DownloadTestPayload.KiB_10240, "10MB"},
			{DownloadTestPayload.KiB_20480, "20MB"}
		};

		#endregion Fields

		public DownloadTest(IHttpClient httpClient, DownloadTestOptions options)
		{
			if (httpClient == null)
			{
				throw Error.ArgumentNull(nameof(httpClient));
			}
			if (options == null)
			{
				throw Error.ArgumentNull(nameof(options));
			}
			if (options.Timeout.TotalMilliseconds <= 0)
			{
				throw Error.ArgumentOutOfRange(nameof(options.Timeout),
					"A timeout > 0ms is required to perform a meaningful test");
			}
			// Compares by the enum's underlying values, so any value between the two bounds passes
			// this check.
			if (options.Payload < DownloadTestPayload.KiB_100 || options.Payload > DownloadTestPayload.KiB_20480)
			{
				throw Error.ArgumentOutOfRange(nameof(options.Timeout),
					"Payloads of size less than 100KiB and greater than 2MiB are not supported by this test");
			}

			_httpClient = httpClient;
			_options = options;
		}
		public async Task<TimeSpan> RunAsync(IPAddress serverIpAddress, CancellationToken cancellationToken)
		{
			if (serverIpAddress == null)
			{
				throw Error.ArgumentNull(nameof(serverIpAddress));
			}

			var requestUri = DownloadUriCreate(serverIpAddress, _options.Payload);

			var stopwatch = new System.Diagnostics.Stopwatch();

			// Only the request itself is timed. ElapsedMilliseconds drops fractions, so a 12.8 ms
			// download yields 12 ms.
			stopwatch.Start();
			await _httpClient.GetAsync(requestUri, _options.Timeout, cancellationToken);
			stopwatch.Stop();

			var roundTripTime = TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds);

			return roundTripTime;
		}

		private static Uri DownloadUriCreate(IPAddress serverIpAddress, DownloadTestPayload payload)
		{
			var filename = FilenameFromPayloadCreate(payload);
			// For KiB_1024 this yields the server address followed by /payload/1MB.bin.
			var uriString = $"http://{serverIpAddress.ToString()}/payload/{filename}";
			return new Uri(uriString);
		}

		private static string FilenameFromPayloadCreate(DownloadTestPayload payload)
		{
			return $"{PayloadFilenames[payload]}.bin";
		}

		/// <summary>
		/// Nothing is owned here; the HTTP client is injected and is not disposed.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
