namespace Nornevik.Util.Logging
{
    public interface ILogger
    {
        void Log(Severity severity, string category, string message, string messageId = null);

        /// <summary>
        /// LoggerService.DiagnosticsLog calls this; its other methods all call Log.
        /// </summary>
        void DiagnosticsLog(Severity severity, string category, string message, string messageId = null);
    }
}
