using System;

namespace Nornevik.Util
{
    /// <summary>
    /// Outcome of one task: its result on success, or the exception that ended it.
    /// </summary>
    public class TaskResult<T>
    {
        public T Result { get; }

        public bool IsSuccess { get; }

        public Exception Exception { get; }

        public TaskResult(T result, bool isSuccess, Exception exception)
        {
            Result = result;
            IsSuccess = isSuccess;
            Exception = exception;
        }
    }
}
