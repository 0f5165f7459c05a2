using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Nornevik.Util
{
    public static class Extensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// Copies the sequence, so later changes to the source do not show through.
        /// </summary>
        public static ReadOnlyCollection<T> ToReadOnly<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw Error.ArgumentNull(nameof(source));

            return new ReadOnlyCollection<T>(source.ToList());
        }

        /// <summary>
        /// The first element whose key is the smallest; throws on an empty sequence.
        /// </summary>
        public static T FirstWithMinValue<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
            where TKey : IComparable<TKey>
        {
            if (source == null)
                throw Error.ArgumentNull(nameof(source));
            if (selector == null)
                throw Error.ArgumentNull(nameof(selector));

            return source.Aggregate((best, item) => selector(item).CompareTo(selector(best)) < 0 ? item : best);
        }

        /// <summary>
        /// Lets a task run on without being awaited; a failure is observed and handed to
        /// <see cref="ExceptionHandling.ExceptionService"/>.
        /// </summary>
        public static void Forget(this Task task)
        {
            task?.ContinueWith(
                t => ExceptionHandling.ExceptionService.Handle(t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public static bool IsTypeOfOrContains<T>(this Exception exception) where T : Exception
        {
            return exception.CastOrInnerGet<T>() != null;
        }

        /// <summary>
        /// The exception itself if it is a T, else the first T among its inner exceptions,
        /// including all those of an AggregateException; null if there is none.
        /// </summary>
        public static T CastOrInnerGet<T>(this Exception exception) where T : Exception
        {
            if (exception == null || exception is T)
                return exception as T;

            if (exception is AggregateException aggregateException)
                return aggregateException.InnerExceptions.Select(x => x.CastOrInnerGet<T>()).FirstOrDefault(x => x != null);

            return exception.InnerException.CastOrInnerGet<T>();
        }
    }
}
