namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    /// <summary>
    /// Why the user was logged out. Values after the first are implicitly numbered 1 and 2.
    /// </summary>
    public enum LogoutReason
    {
        /// <summary>
        /// User wants to log off
        /// </summary>
        UserRequestedLogout = 0,

        /// <summary>
        /// Authentification issue related to AccountDisabled
        /// </summary>
        AuthenticationFailed_AccountDisabled,

        /// <summary>
        /// Authentification issue related to SubscriptionExpired
        /// </summary>
        AuthenticationFailed_SubscriptionExpired
    }
}
