using System;

namespace Nornevik.Util
{
    /// <summary>
    /// Factories for the exceptions that callers throw with <c>throw Error.X(...)</c>.
    /// </summary>
    public static class Error
    {
        /// <summary>
        /// These return the exception instead of throwing it, so the call site writes throw and the
        /// compiler sees that path end.
        /// </summary>
        public static ArgumentNullException ArgumentNull(string paramName)
        {
            return new ArgumentNullException(paramName);
        }

        public static ArgumentException Argument(string message)
        {
            return new ArgumentException(message);
        }

        public static ArgumentOutOfRangeException ArgumentOutOfRange(string paramName, string message)
        {
            return new ArgumentOutOfRangeException(paramName, message);
        }

        public static InvalidOperationException InvalidOperation(string message)
        {
            return new InvalidOperationException(message);
        }
    }
}
