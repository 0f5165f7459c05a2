using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornevik.Util
{
    public static class Retry
    {
        /// <summary>
        /// Runs the action once per attempt value until one run succeeds. When every run fails,
        /// the failures are thrown together as an AggregateException.
        /// </summary>
        public static async Task Do<T>(Func<T, Task> action, IEnumerable<T> attempts)
        {
            if (action == null)
                throw Error.ArgumentNull(nameof(action));
            if (attempts == null)
                throw Error.ArgumentNull(nameof(attempts));

            var exceptions = new List<Exception>();
            foreach (var attempt in attempts)
            {
                try
                {
                    await action(attempt);
                    return;
                }
                catch (Exception exception)
                {
                    exceptions.Add(exception);
                }
            }

            throw new AggregateException(exceptions);
        }
    }
}
