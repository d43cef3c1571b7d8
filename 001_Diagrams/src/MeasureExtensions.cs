namespace Diagrams
{
    /// <summary>
    /// Provides extension methods for the <see cref="IMeasure"/> interface.
    /// </summary>
    public static class MeasureExtensions
    {
        /// <summary>
        /// Determines whether the specified measure is null or has a value of zero (0).
        /// </summary>
        /// <param name="measure">The measure to check.</param>
        /// <returns>True if the measure is null or has a value of zero; otherwise, false.</returns>
        public static bool IsNullOrZero(this IMeasure measure)
        {
            // Exact comparison with zero, so a tiny non-zero reading such as 1e-12 counts as
            // present.
            return measure == null || measure.Value == 0.0;
        }

        /// <summary>
        /// Returns the value of the specified measure if it is not null; otherwise, returns the default value.
        /// </summary>
        /// <param name="measure">The measure to get the value from.</param>
        /// <param name="defaultValue">The default value to use if the measure is null. Default is 0.0.</param>
        /// <returns>The measure value if not null; otherwise, the specified default value.</returns>
        public static double ValueOrDefault(this IMeasure measure, double defaultValue = 0.0)
        {
            // Only a null measure yields the default; a measure whose value is zero still returns
            // zero.
            return measure?.Value ?? defaultValue;
        }
    }
}
