/*
 * Supplies a user-agent string and a parameter string for HTTP requests.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    internal interface IHttpClientContext
    {
        string UserAgent { get; }

        string Parameters { get; }
    }
}
