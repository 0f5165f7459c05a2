/*
 * String constants for the midlayer: a company name, the entry-point log category, and
 * numeric-string log identifiers grouped under the entry point.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    public static class Constants
    {
        public const string CompanyName = "Nornevik";

        public static class LogCategory
        {
            public const string EntryPoint = "MID.ENTRYP";
        }

        public static class LogId
        {
            public static class EntryPoint
            {
                public const string InitializingEngine = "535001";
                public const string TerminatingEngine = "535002";
                public const string ClientUpdateAvailable = "535010";
                public const string ClientUpdateNotRequired = "535011";
                public const string DisconnectInvalidState = "535030";

                public const string ResourceGetException = "535050";
            }
        }
    }
}
