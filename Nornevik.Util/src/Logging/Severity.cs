namespace Nornevik.Util.Logging
{
    /// <summary>
    /// Log severity, from the most detailed to the most severe; the values cross to the native host.
    /// </summary>
    public enum Severity
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5
    }
}
