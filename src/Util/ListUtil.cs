/*
 * LINQ-style helpers. They pick a random element from any sequence, with a Try form that reports
 * an empty sequence, and add a Distinct overload that compares elements by a selected key through
 * CommonEqualityComparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Valvara.Util
{
    public static class ListUtil
    {
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                Debug.Log("数组不能为空");
            }

            // Lists are indexed in place. Other sequences are copied to a list once so they can be
            // counted and indexed.
            IList<T> list = source as IList<T> ?? source.ToList();

            // An empty source logs a message and returns default(T), which callers can't tell
            // apart from a stored default. TryRandomElement returns false for that case instead.
            if (list.Count == 0)
            {
                Debug.Log("正在从空集合中获取随机元素。");
                return default;
            }

            // With ints, Random.Range excludes the upper bound, so the index runs from 0 to Count
            // - 1 and every element is equally likely.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static bool TryRandomElement<T>(this IEnumerable<T> source, out T result)
        {
            if (source == null)
            {
                Debug.Log("数组不能为空");
            }

            // Lists are checked by Count, other sequences by Any, which stops at the first
            // element. RandomElement then enumerates such a sequence again to build its list.
            if (source is IList<T> list)
            {
                if (list.Count == 0)
                {
                    result = default;
                    return false;
                }
            }
            else if (!source.Any())
            {
                result = default;
                return false;
            }

            result = source.RandomElement();
            return true;
        }

    }


    public class CommonEqualityComparer<T, V> : IEqualityComparer<T>
    {
        private Func<T, V> keySelector;
        public CommonEqualityComparer(Func<T, V> keySelector) { this.keySelector = keySelector; }
        /// <summary>
        /// Equality and the hash code come from the same selected key, so items with equal keys
        /// land in the same hash bucket, as Distinct and hash sets require.
        /// </summary>
        public bool Equals(T x, T y)
        {
            return EqualityComparer<V>.Default.Equals(keySelector(x), keySelector(y));
        }
        public int GetHashCode(T obj)
        {
            return EqualityComparer<V>.Default.GetHashCode(keySelector(obj));
        }
    }
    public static class DistinctExtensions
    {
        /// <summary>
        /// Keeps one element per distinct key: items with keys a, b, a yield two elements.
        /// </summary>
        public static IEnumerable<T> Distinct<T, V>(this IEnumerable<T> source, Func<T, V> keySelector)
        {
            return source.Distinct(new CommonEqualityComparer<T, V>(keySelector));
        }
    }
}
