/*
 * A Unity interception behaviour that turns low-level failures from intercepted calls into
 * DataLoaderException carrying a message id. Exceptions thrown synchronously are translated in
 * Invoke. For methods whose declared return type is a Task, the returned task is replaced by a
 * wrapper that awaits it and translates any fault. ExceptionGet chooses the id from the exception
 * type. An exception with no recognised id passes through unchanged. The wrapper delegates are
 * built by reflection, one per return type, and cached in a dictionary shared by all calls on this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Authentication;
using System.Threading.Tasks;
using Microsoft.Practices.Unity.InterceptionExtension;
using Nornevik.Util;
using Nornevik.Util.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    public class DataLoaderExceptionHandlerBehaviour : IInterceptionBehavior
    {
        /// <summary>
        /// This is compared with the full type name as text, because the type itself is not
        /// referenced.
        /// </summary>
        private const string MonoTlsException = "Mono.Security.Protocol.Tls.TlsException";

        /// <summary>
        /// Keyed by the intercepted method's declared return type, for example Task or
        /// Task&lt;string&gt;. Access is guarded by locking the dictionary itself.
        /// </summary>
        private readonly Dictionary<Type, Func<Task, Task>> _wrapperCreators = new Dictionary<Type, Func<Task, Task>>();

        public IMethodReturn Invoke(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext)
        {
            // The rest of the pipeline and the target method run first; only their outcome is
            // translated here.
            var result = getNext()(input, getNext);

            if (result.Exception != null)
            {
                // When no id is found, ExceptionGet returns null and the original result, with its
                // original exception, is returned untouched.
                var newException = ExceptionGet(result.Exception);
                if (newException != null)
                {
                    result = input.CreateExceptionMethodReturn(newException);
                }
            }
            else
            {
                var method = input.MethodBase as MethodInfo;
                // The check uses the declared return type, not the runtime type of the value. A
                // method that returns a null task is left as is.
                if (result.ReturnValue != null && method != null && typeof(Task).IsAssignableFrom(method.ReturnType))
                {
                    var originalTask = (Task)result.ReturnValue;
                    var wrapper = GetWrapperCreator(method.ReturnType).Invoke(originalTask);

                    // Outputs are passed through so that out and ref values survive the swap of
                    // the return value.
                    result = input.CreateMethodReturn(wrapper, result.Outputs);
                }
            }

            return result;
        }

        public IEnumerable<Type> GetRequiredInterfaces()
        {
            return new Type[0];
        }

        /// <summary>
        /// Always true, so every intercepted call goes through Invoke.
        /// </summary>
        public bool WillExecute => true;

        /// <summary>
        /// Builds one wrapper delegate per task type and caches it; the dictionary is locked, so
        /// concurrent first calls for a type build it once.
        /// </summary>
        private Func<Task, Task> GetWrapperCreator(Type taskType)
        {
            lock (_wrapperCreators)
            {
                if (!_wrapperCreators.ContainsKey(taskType))
                {
                    Func<Task, Task> ret;
                    // A Task<T> needs a wrapper that knows T in order to keep the result. For
                    // example, Task<string> closes GenericTaskWrapperCreate over string and binds
                    // it to this instance as a Func<Task, Task>. The lookup by name relies on that
                    // private method's name staying unique.
                    if (taskType.IsGenericType && taskType.GetGenericTypeDefinition() == typeof(Task<>))
                    { // typed task with result
                        string methodName = nameof(GenericTaskWrapperCreate);
                        var methodInfo = GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(new[] { taskType.GenericTypeArguments[0] });
                        ret = (Func<Task, Task>)methodInfo.CreateDelegate(typeof(Func<Task, Task>), this);
                    }
                    else
                    { // simple task
                        // Plain Task, and any other Task-derived type that is not Task<>, gets the
                        // non-generic wrapper, which keeps no result.
                        ret = task => TaskWrapperCreate(task);
                    }

                    _wrapperCreators.Add(taskType, ret);
                }

                return _wrapperCreators[taskType];
            }
        }

        /// <summary>
        /// This has the Func&lt;Task, Task&gt; signature so it can become the cached delegate. It
        /// casts back to Task&lt;T&gt; and forwards to the typed wrapper.
        /// </summary>
        private Task GenericTaskWrapperCreate<T>(Task task)
        {
            return TaskWrapperCreate<T>((Task<T>)task);
        }

        /// <summary>
        /// Reuses the catch logic of the Func&lt;Task&gt; overload. The lambda stores the awaited
        /// result in the captured local, which is returned once the await has completed without
        /// error.
        /// </summary>
        private async Task<T> TaskWrapperCreate<T>(Task<T> task)
        {
            T value = default(T);

            await TaskWrapperCreate(async () =>
            {
                var unused = value; // suppresses repeated assignment warning
                value = await task;
            });

            return value;
        }

        private async Task TaskWrapperCreate(Task task)
        {
            // The lambda returns the already-running task, so nothing is started twice. Overload
            // resolution sends this call to the Func<Task> overload.
            await TaskWrapperCreate(() => task);
        }

        private async Task TaskWrapperCreate(Func<Task> taskFactory)
        {
            try
            {
                // Awaiting a faulted task rethrows its first inner exception rather than an
                // AggregateException, so ExceptionGet normally sees the unwrapped exception here.
                await taskFactory();
            }
            catch (Exception ex)
            {
                var newException = ExceptionGet(ex);
                if (newException != null) { throw newException; }
                // A bare throw keeps the original stack trace when the exception has no mapped id.
                throw;
            }
        }

        private Exception ExceptionGet(Exception originalException)
        {
            string exceptionId = null;
            // For an aggregate, the first flattened inner exception that yields an id decides. The
            // new exception still wraps the whole aggregate, because originalException is what
            // gets passed on.
            if (originalException is AggregateException)
            {
                var aggregateException = (AggregateException)originalException;

                foreach (var exception in aggregateException.Flatten().InnerExceptions)
                {
                    exceptionId = ExceptionIdGet(exception);
                    if (exceptionId != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                exceptionId = ExceptionIdGet(originalException);
            }

            DataLoaderException newException = null;
            if (exceptionId != null)
            {
                newException = DataLoaderExceptionCreate(originalException, exceptionId);
            }
            return newException;
        }

        private static DataLoaderException DataLoaderExceptionCreate(Exception originalException, string exceptionId)
        {
            DataLoaderException ret = null;
            // If the helpers find an HttpClientException in or around the exception, its Uri is
            // carried into the new exception with an empty message. Otherwise only the id and the
            // original exception are kept.
            if (originalException.IsTypeOfOrContains<HttpClientException>())
            {
                var httpClientException = originalException.CastOrInnerGet<HttpClientException>();
                ret = new DataLoaderException(string.Empty, exceptionId, originalException, httpClientException.Uri);
            }
            else
            {
                ret = new DataLoaderException(exceptionId, originalException);
            }

            return ret;
        }

        private string ExceptionIdGet(Exception exception)
        {
            string ret = null;
            // Data-format and serialization failures all share one id, whatever their source.
            if (exception is InvalidDataException || exception is FormatException || exception is SerializationException)
            {
                ret = "ENG.DA.100007";
            }
            else if (exception is HttpClientException)
            {
                // Pushing the inner chain onto a stack and then popping it examines the innermost
                // exception first, so the mapped type closest to the root cause wins. For example,
                // HttpClientException → WebException(Timeout) → IOException pops IOException with
                // no match, then WebException, which gives 100003.
                var exceptions = new Stack<Exception>();
                while (exception.InnerException != null)
                {
                    exception = exception.InnerException;
                    exceptions.Push(exception);
                }

                while (exceptions.Count > 0)
                {
                    exception = exceptions.Pop();
                    if (exception is HttpRequestException)
                    {
                        ret = "ENG.DA.100009";
                    }
                    else if (exception is WebException)
                    {
                        // This can return null for the two ignored statuses, in which case the
                        // loop moves outward to the next exception.
                        ret = WebExceptionIdGet((WebException)exception);
                    }
                    else if (exception is AuthenticationException)
                    {
                        ret = "ENG.DA.100002";
                    }

                    if (ret != null)
                    {
                        break;
                    }
                }

                // Every HttpClientException ends with an id, using 100001 when nothing in its
                // chain matched. Other unlisted exception types return null and are left
                // unchanged.
                if (ret == null)
                {
                    ret = "ENG.DA.100001";
                }
            }

            return ret;
        }

        private string WebExceptionIdGet(WebException ex)
        {
            string ret = null;
            switch (ex.Status)
            {
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    ret = "ENG.DA.100002";
                    break;
                case WebExceptionStatus.Timeout:
                    ret = "ENG.DA.100003";
                    break;
                case WebExceptionStatus.NameResolutionFailure:
                    ret = "ENG.DA.100004";
                    break;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                case WebExceptionStatus.RequestProhibitedByProxy:
                    ret = "ENG.DA.100005";
                    break;
                case WebExceptionStatus.SendFailure:
                    ret = MonoExceptionIdGet(ex);
                    break;
                // These statuses deliberately leave the id null.
                case WebExceptionStatus.MessageLengthLimitExceeded:
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    break;
                // Any status not listed above maps to the general id 100001.
                default:
                    ret = "ENG.DA.100001";
                    break;
            }

            return ret;
        }

        private string MonoExceptionIdGet(WebException exception)
        {
            string ret = null;
            Exception innerException = exception;
            // Steps down through nested WebException and IOException layers, then compares the
            // type name of the next inner exception with the Mono TLS name. A match shares the
            // trust-failure id 100002; anything else falls back to 100001, so SendFailure always
            // gets an id.
            while (innerException.InnerException is WebException || innerException.InnerException is IOException)
            {
                innerException = innerException.InnerException;
            }

            if (innerException?.InnerException?.GetType().ToString() == MonoTlsException)
            {
                ret = "ENG.DA.100002";
            }

            return ret ?? "ENG.DA.100001";
        }
    }
}
