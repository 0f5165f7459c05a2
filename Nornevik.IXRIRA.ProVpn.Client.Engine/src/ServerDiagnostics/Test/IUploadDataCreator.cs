/*
 * Asynchronously produces random upload data of a given size in bytes, with cancellation support.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    internal interface IUploadDataCreator
    {
        Task<IUploadData> RandomDataGetAsync(long sizeBytes, CancellationToken cancellationToken);
    }
}
