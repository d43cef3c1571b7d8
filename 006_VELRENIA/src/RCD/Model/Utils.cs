namespace RCD.Model
{
    public static class Utils
    {
        /// <summary>
        /// Bytes as upper-case hex pairs separated by spaces, e.g. "68 01 00".
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes) =>
            bytes == null ? string.Empty : System.BitConverter.ToString(bytes).Replace('-', ' ');
    }
}
