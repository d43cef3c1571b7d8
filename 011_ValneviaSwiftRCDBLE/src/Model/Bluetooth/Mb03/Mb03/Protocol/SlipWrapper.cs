/*
 * SLIP-frames an outgoing SiLabFrame: an opening End marker, the serialized bytes with End and Esc
 * escaped as two-byte sequences, then a closing End. SlipUnwrapper reverses this.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    internal static class SlipWrapper
    {
        /// <summary>
        /// A minimal frame plus the opening and closing End markers: 7 + 2 = 9 bytes.
        /// </summary>
        public const int MinSlipFrameSize = SiLabFrame.MinFrameSize + 2;
        public const byte End = 0xC0;
        public const byte Esc = 0xDB;

        public static readonly IReadOnlyList<byte> EndReplace = new[] { (byte)0xDB, (byte)0xDC };
        public static readonly IReadOnlyList<byte> EscReplace = new[] { (byte)0xDB, (byte)0xDD };

        public static List<byte> Wrap(this SiLabFrame frame)
        {
            var bytes = new List<byte>(frame.FullLength + 10);
            bytes.Add(End);
            foreach (var value in frame.Serialize())
            {
                switch (value)
                {
                    // A serialized C0 becomes DB DC and DB becomes DB DD, so the only End bytes in
                    // the output are the two markers.
                    case End:
                        bytes.AddRange(EndReplace);
                        break;
                    case Esc:
                        bytes.AddRange(EscReplace);
                        break;
                    default:
                        bytes.Add(value);
                        break;
                }
            }
            bytes.Add(End);
            return bytes;
        }
    }
}
