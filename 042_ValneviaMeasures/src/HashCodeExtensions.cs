using System.Collections.Generic;

namespace Valnevia.Measures
{
    internal static class HashCodeExtensions
    {
        /// <summary>
        /// Order-independent hash of a list: the seed plus the hash codes of its items (a null item
        /// adds 0, overflow wraps).
        /// </summary>
        public static int GetSumOfHashCodes<T>(this IEnumerable<T> items, int seed = 0)
        {
            unchecked
            {
                int sum = seed;
                foreach (T item in items)
                    sum += item?.GetHashCode() ?? 0;
                return sum;
            }
        }
    }
}
