using System;
using Nornevik.Util.Logging;

namespace Nornevik.Util.ExceptionHandling
{
    /// <summary>
    /// Last-chance handling for exceptions caught where they cannot be passed on, such as in event
    /// handlers: the exception is logged and not rethrown.
    /// </summary>
    public static class ExceptionService
    {
        private const string Category = "UTIL.EXC";

        public static void Handle(Exception exception)
        {
            if (exception != null)
                LoggerService.Error(Category, exception.ToString(), null);
        }
    }
}
