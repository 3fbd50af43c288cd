/*
 * Extension helpers that return the entries of a SortedList whose keys lie in the inclusive range
 * [lower, upper], ordered by the list's own comparer. Range finds the first candidate by binary
 * search in LowerBound, then walks forward until a key passes upper, so it costs a logarithmic
 * search plus the entries returned. RangeValue keeps only the values of that result.
 */
using System.Collections.Generic;

namespace TELRELIN.Util
{
    /// <summary>
    /// 以二分搜尋取出 SortedList 中鍵值落在 [lower, upper] 的項目
    /// </summary>
    public static class BinarySearchList
    {
        public static List<KeyValuePair<K, V>> Range<K, V>(this SortedList<K, V> list, K lower, K upper)
        {
            List<KeyValuePair<K, V>> result = new List<KeyValuePair<K, V>>();
            // A null list gives an empty result rather than an exception.
            if (list == null)
                return result;

            IComparer<K> comparer = list.Comparer;
            // With lower greater than upper, the first key reached already exceeds upper, so the
            // result is empty.
            for (int i = LowerBound(list, lower); i < list.Count; ++i)
            {
                K key = list.Keys[i];
                if (comparer.Compare(key, upper) > 0)
                    break;
                result.Add(new KeyValuePair<K, V>(key, list.Values[i]));
            }
            return result;
        }

        public static List<V> RangeValue<K, V>(SortedList<K, V> list, K lower, K upper)
        {
            List<V> result = new List<V>();
            foreach (KeyValuePair<K, V> pair in Range(list, lower, upper))
                result.Add(pair.Value);
            return result;
        }

        // 第一個鍵值 >= lower 的索引
        private static int LowerBound<K, V>(SortedList<K, V> list, K lower)
        {
            IComparer<K> comparer = list.Comparer;
            IList<K> keys = list.Keys;
            int lo = 0;
            int hi = keys.Count;
            while (lo < hi)
            {
                // Writing the midpoint as lo + (hi - lo) / 2 keeps it from overflowing. For keys
                // {1,3,5} and lower 4: mid 1 (3 < 4) sets lo to 2, then mid 2 (5) sets hi to 2,
                // and the result is 2.
                int mid = lo + (hi - lo) / 2;
                if (comparer.Compare(keys[mid], lower) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }
    }
}
