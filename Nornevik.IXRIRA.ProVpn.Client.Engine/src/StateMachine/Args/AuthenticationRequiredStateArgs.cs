/*
 * Tells the authentication-required state whether to skip its automatic login attempt; by default
 * it is false, so auto-login may run.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class AuthenticationRequiredStateArgs : StateMachineStateArgs
    {
        public bool IsAutoLoginSuppressed { get; }

        public AuthenticationRequiredStateArgs(bool isAutoLoginSuppressed = false)
        {
            IsAutoLoginSuppressed = isAutoLoginSuppressed;
        }
    }
}
