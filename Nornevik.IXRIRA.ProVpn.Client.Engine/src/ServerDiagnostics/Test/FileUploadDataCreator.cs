/*
 * Produces random upload data backed by a temporary file and hands it out as a disposable
 * IUploadData. RandomDataGetAsync fills the file in blocks. The nested FileUploadData opens read
 * streams on that file and deletes it when disposed or finalized.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class FileUploadDataCreator : IUploadDataCreator
	{
		private const int BufferBlockBytes = 8192;

		public async Task<IUploadData> RandomDataGetAsync(long sizeBytes, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// GetTempFileName already creates an empty file on disk, which is why the failure path
			// below deletes it.
			var temporaryFilename = Path.GetTempFileName();
			var temporaryFile = new FileInfo(temporaryFilename);

			try
			{
				using (var fileSink = temporaryFile.OpenWrite())
				{
					var randomGenerator = new Random();

					var blockBuffer = new byte[BufferBlockBytes];

					// Writes whole 8192-byte blocks, then a smaller last one: 20000 bytes become
					// writes of 8192, 8192 and 3616. A size of zero or less leaves the file empty.
					for (var bytesLeftToWrite = sizeBytes; bytesLeftToWrite > 0; bytesLeftToWrite -= BufferBlockBytes)
					{
						var writeBuffer = bytesLeftToWrite >= BufferBlockBytes ? blockBuffer : new byte[bytesLeftToWrite];

						randomGenerator.NextBytes(writeBuffer);

						await fileSink.WriteAsync(writeBuffer, 0, writeBuffer.Length, cancellationToken)
							.ConfigureAwait(false);
					}
				}
			}
			catch
			{
				if (temporaryFile.Exists)
				{
					try
					{
						temporaryFile.Delete();
					}
					catch
					{
						// ignored
					}
				}
				// The partial file is removed on a best-effort basis, and the original exception
				// is rethrown.
				throw;
			}

			return new FileUploadData(temporaryFile);
		}

		#region Nested type: FileUploadData

		internal class FileUploadData : IUploadData
		{
			private readonly FileInfo _file;

			private bool _hasDisposed;

			public FileUploadData(FileInfo file)
			{
				if (file == null)
				{
					throw Error.ArgumentNull(nameof(file));
				}

				_file = file;
			}

			public Stream StreamGet()
			{
				// Each call opens a new stream, and FileShare.Read lets several readers hold the
				// file at once.
				return _file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (!_hasDisposed)
				{
					try
					{
						_file?.Delete();
					}
					catch
					{
						// ignored
					}

					_hasDisposed = true;
				}
			}

			#region IDisposable

			~FileUploadData()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			#endregion
		}

		#endregion
	}
}
