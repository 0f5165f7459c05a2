namespace Nornevik.Util.Logging
{
    /// <summary>
    /// Process-wide logging front that hands every call to the logger set with
    /// <see cref="LoggerSet"/>; until one is set, calls are dropped.
    /// </summary>
    public static class LoggerService
    {
        /// <summary>
        /// Volatile, so a logger set on one thread is seen by callers on other threads without a
        /// lock.
        /// </summary>
        private static volatile ILogger _logger;

        /// <summary>
        /// Passing null is allowed and makes later calls dropped again.
        /// </summary>
        public static void LoggerSet(ILogger logger)
        {
            _logger = logger;
        }

        public static void Fatal(string category, string message, string messageId)
        {
            // The field is read once by ?., so a concurrent LoggerSet(null) cannot cause a
            // NullReferenceException.
            _logger?.Log(Severity.Fatal, category, message, messageId);
        }

        public static void Error(string category, string message, string messageId)
        {
            _logger?.Log(Severity.Error, category, message, messageId);
        }

        public static void Warn(string category, string message, string messageId)
        {
            _logger?.Log(Severity.Warn, category, message, messageId);
        }

        public static void Info(string category, string message, string messageId)
        {
            _logger?.Log(Severity.Info, category, message, messageId);
        }

        /// <summary>
        /// Debug and Trace pass no message id.
        /// </summary>
        public static void Debug(string category, string message)
        {
            _logger?.Log(Severity.Debug, category, message);
        }

        public static void Trace(string category, string message)
        {
            _logger?.Log(Severity.Trace, category, message);
        }

        public static void DiagnosticsLog(Severity severity, string category, string message, string messageId)
        {
            _logger?.DiagnosticsLog(severity, category, message, messageId);
        }
    }
}
