/*
 * Small helpers for collections, tasks and semaphores, plus mappings between AuthLevel and
 * RosterUser.Types.AuthLevel.
 */
namespace LibChat.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Chat.Obj;

    using Cysharp.Text;

    using LibChat.API;

    using Object = UnityEngine.Object;

    public static class Extensions
    {
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            // Each item is cloned through ICloneable into a new List; how deep the copy goes
            // depends on each item's Clone.
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

        public static void AddRangeSafe<T>(this HashSet<T> hashSet, T[] items)
        {
            foreach (var item in items)
            {
                if (!hashSet.Contains(item))
                {
                    hashSet.Add(item);
                }
            }
        }

        public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(
            this IEnumerable<TSource> source,
            Func<TSource, Task<TResult>> method)
        {
            // Every call starts before any is awaited, so they run concurrently. Results keep
            // source order, and a failure in any call faults the whole result.
            return await Task.WhenAll(
                       source.Select(
                           async s => await method(s)));
        }

        public static void TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // Unlike ConcurrentDictionary.TryAdd, this overwrites the value of an existing key.
            dict[key] = value;
        }

        internal static bool SafeRelease(this SemaphoreSlim ss)
        {
            // Releases only when the count is 0 and reports whether it did, so a second call right
            // after the first does nothing.
            if (ss.CurrentCount == 0)
            {
                ss.Release();
                return true;
            }

            return false;
        }

        public static void TryAdd<TValue>(this HashSet<TValue> hash, TValue value)
        {
            if (!hash.Contains(value))
            {
                hash.Add(value);
            }
        }

        public static RosterUser.Types.AuthLevel ConvertToProtoAuthLevel(this AuthLevel authLevel)
        {
            // Only User and Owner map; any other value throws ArgumentOutOfRangeException.
            switch (authLevel)
            {
                case AuthLevel.User:
                    return RosterUser.Types.AuthLevel.User;
                case AuthLevel.Owner:
                    return RosterUser.Types.AuthLevel.Owner;
                default:
                    throw new ArgumentOutOfRangeException(nameof(authLevel), authLevel, null);
            }
        }

        public static AuthLevel ConvertToAuthLevel(this RosterUser.Types.AuthLevel authLevel)
        {
            switch (authLevel)
            {
                case RosterUser.Types.AuthLevel.User:
                    return AuthLevel.User;
                case RosterUser.Types.AuthLevel.Owner:
                    return AuthLevel.Owner;
                default:
                    // Unlike the reverse conversion, an unknown value is logged and falls back to
                    // User instead of throwing.
                    GARRAREX.LogService.LogError(ZString.Format("Unable to convert the Auth level: {0}", authLevel));
                    return AuthLevel.User;
            }
        }
    }
}
