/*
 * Disposable holder of upload data, handed out as a Stream.
 */
using System;
using System.IO;
using System.Net.Http;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    internal interface IUploadData : IDisposable
    {
        Stream StreamGet();
    }
}
