/*
 * Outcome codes of an authentication call; JSON conversion of this enum goes through the
 * EnumConverter named in the attribute.
 */
using Nornevik.Util.Serialization;
using Newtonsoft.Json;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
    [JsonConverter( typeof( EnumConverter ) )]
    public enum UserAccountStatus
    {
        Success = 0,

        ServerUnknownError = 1,

        InvalidCredentials = 2,

        AccountDisabled = 3,

        SubscriptionExpired = 4,

        RateLimited = 5
    }
}
