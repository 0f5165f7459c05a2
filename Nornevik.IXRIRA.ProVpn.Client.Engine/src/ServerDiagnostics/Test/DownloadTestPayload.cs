/*
 * Download test sizes numbered 0 to 7; each name gives the size, from 100 to 20480 KiB.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    public enum DownloadTestPayload
    {
        KiB_100 = 0,

        KiB_250 = 1,

        KiB_500 = 2,

        KiB_1024 = 3,

        KiB_2048 = 4,

        KiB_5120 = 5,

        KiB_10240 = 6,

        KiB_20480 = 7
    }
}
