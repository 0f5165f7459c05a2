/*
 * Measures how long an HTTP POST of random data to a server's upload endpoint takes. The data is
 * created once, on the first RunAsync, through an IUploadDataCreator that defaults to the
 * temporary-file creator. Later runs reuse that data and open a new stream each time. Disposing
 * the test disposes the data.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class UploadTest : ITest<TimeSpan>
	{
		#region Fields

		private readonly IHttpClient _httpClient;

		private readonly UploadTestOptions _options;

		private readonly IUploadDataCreator _testDataCreator;

		/// <summary>
		/// Created lazily by RandomUploadDataGetAsync and owned by this instance until Dispose.
		/// </summary>
		private IUploadData _testData;

		private bool _hasDisposed;

		#endregion

		public UploadTest(IHttpClient httpClient, UploadTestOptions options)
			: this(httpClient, options, new FileUploadDataCreator())
		{
		}

		/// <summary>
		/// Besides the null checks, this requires a positive size and a positive timeout. The
		/// public constructor passes a FileUploadDataCreator here.
		/// </summary>
		internal UploadTest(IHttpClient httpClient, UploadTestOptions options, IUploadDataCreator testDataCreator)
		{
			if (httpClient == null)
			{
				throw Error.ArgumentNull(nameof(httpClient));
			}
			if (options == null)
			{
				throw Error.ArgumentNull(nameof(options));
			}
			if (testDataCreator == null)
			{
				throw Error.ArgumentNull(nameof(testDataCreator));
			}
			if (options.Size <= 0)
			{
				throw Error.ArgumentOutOfRange(nameof(options.Size),
					"A file size > 0 bytes is required to perform a meaningful test");
			}
			if (options.Timeout.TotalMilliseconds <= 0)
			{
				throw Error.ArgumentOutOfRange(nameof(options.Timeout),
					"A timeout > 0ms is required to perform a meaningful test");
			}

			_httpClient = httpClient;
			_options = options;
			_testDataCreator = testDataCreator;
		}

		public async Task<TimeSpan> RunAsync(IPAddress serverIpAddress, CancellationToken cancellationToken)
		{
			if (serverIpAddress == null)
			{
				throw Error.ArgumentNull(nameof(serverIpAddress));
			}

			cancellationToken.ThrowIfCancellationRequested();

			// The data is created before the stopwatch starts, so only the request is timed.
			var testData = await RandomUploadDataGetAsync(cancellationToken).ConfigureAwait(false);

			var stopwatch = new System.Diagnostics.Stopwatch();

			// Disposing the content also disposes the stream opened for this run.
			using (var content = new StreamContent(testData.StreamGet()))
			{
				var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, UploadUriCreate(serverIpAddress)) {Content = content};
				httpRequestMessage.Headers.TryAddWithoutValidation("Expect", "*");

				stopwatch.Start();
				await _httpClient.SendAsync(httpRequestMessage, _options.Timeout, cancellationToken);
				stopwatch.Stop();
			}

			// Only whole milliseconds are kept, because ElapsedMilliseconds drops fractions.
			var roundTripTime = TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds);

			return roundTripTime;
		}

		private async Task<IUploadData> RandomUploadDataGetAsync(CancellationToken cancellationToken)
		{
			if (_testData == null)
			{
				var randomData = await _testDataCreator.RandomDataGetAsync(_options.Size, cancellationToken);

				_testData = randomData;
			}

			return _testData;
		}

		private static Uri UploadUriCreate(IPAddress serverIpAddress)
		{
			// IPv6 addresses must appear inside square brackets in a URI host, while other
			// addresses are used as they are.
			var host = serverIpAddress.AddressFamily == AddressFamily.InterNetworkV6 ? $"[{serverIpAddress}]" : serverIpAddress.ToString();
			var uriString = $"http://{host}/upload/";
			return new Uri(uriString);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_hasDisposed)
			{
				// The data is only released on explicit disposal.
				if (disposing)
				{
					_testData?.Dispose();
					_testData = null;
				}

				_hasDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
