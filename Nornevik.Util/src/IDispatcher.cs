using System;

namespace Nornevik.Util
{
    /// <summary>
    /// Runs work on the thread that owns the engine and blocks until it is done.
    /// </summary>
    public interface IDispatcher
    {
        void Invoke(Action action);

        void Invoke(Action<object> action, object args);
    }
}
