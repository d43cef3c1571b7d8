/*
 * Joins integers with commas inside parentheses: [1,2,3] gives "(1,2,3)", and an empty sequence
 * gives "()".
 */
namespace Valnevia.Services.Space.StorageLite
{
    using System.Collections.Generic;

    public static class Helper
    {
        public static string In(IEnumerable<int> ints)
        {
            return $"({string.Join(",", ints)})";
        }
    }
}
