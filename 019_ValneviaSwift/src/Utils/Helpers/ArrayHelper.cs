/*
 * Fills an array with one repeated value, either in place or in a newly allocated array of a given
 * length.
 */
namespace Valnevia.Swift.Utils.Helpers
{
    public static class ArrayHelper
    {
        /// <summary>
        /// Заполняет массив value;
        /// </summary>
        public static void Fill<T>(T[] target,T value)
        {
            for (int i = 0; i < target.Length; i++)
                target[i] = value;
        }

        public static T[] CreateAndFill<T>(T value, int size)
        {
            // A size of zero is accepted and yields an empty array; only negative sizes throw.
            if (size<0)
                throw new ArgumentException($"Size should be more than zero",nameof(size));   

            T[] result = new T[size];
            Fill(result, value);
            return result;
        }

    }
}
