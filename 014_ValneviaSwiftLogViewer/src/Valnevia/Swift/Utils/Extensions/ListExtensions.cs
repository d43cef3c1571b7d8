/*
 * Adds in-place helpers that insert items at the front or at the end of a List<T>, taking them as
 * a params array.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Utils.Extensions
{
    internal static class ListExtensions
    {
        public static void Prepend<T>(this List<T> source, params T[] frontAdded)
        {
            source.InsertRange(0, frontAdded);
        }

        public static void Append<T>(this List<T> source, params T[] backAdded)
        {
            source.AddRange(backAdded);
        }
    }
}
