/*
 * Declares an empty implementation of the ISibService interface with no members.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class SibService : ISibService
    {
    }
}
