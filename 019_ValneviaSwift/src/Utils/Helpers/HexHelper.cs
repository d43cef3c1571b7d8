namespace Valnevia.Swift.Utils.Helpers
{
    public static class HexHelper
    {
        /// <summary>
        /// Eight upper-case digits: 0x1A2B gives "00001A2B".
        /// </summary>
        public static string ToHex(uint value) => value.ToString("X8");

        /// <summary>
        /// Two upper-case digits per byte joined by separator: { 0x0A, 0xFF } and " " give "0A FF".
        /// </summary>
        public static string ToHexString(this byte[] bytes, string separator) => string.Join(separator, bytes.Select(b => b.ToString("X2")));

        public static string ToHexString(this ReadOnlySpan<byte> bytes, string separator) => bytes.ToArray().ToHexString(separator);
    }
}
