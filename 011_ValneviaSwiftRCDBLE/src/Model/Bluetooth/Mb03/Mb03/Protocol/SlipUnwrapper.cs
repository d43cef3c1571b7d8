/*
 * Undoes SLIP escaping for one packet at the start of the receive list and hands the result to the
 * SiLabFrame parser. MyBuffer calls the two methods in that order.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    public class SlipUnwrapper
    {
        private byte[] _buffer = new byte[200];

        /// <summary>
        /// The returned span points into a reused internal array and is valid only until the next
        /// call; Parse copies what it keeps.
        /// </summary>
        public ReadOnlySpan<byte> UnstaffAndRemoveSourceSlipFrameFromList(List<byte> bufferWithSlipFrame, int count)
        {
            if (_buffer.Length < count) Array.Resize(ref _buffer, count);
            int j = 0;
            // Starting at 1 and stopping before count - 1 skips both End markers: C0 01 DB DC 02
            // C0 with count 6 yields 01 C0 02.
            for (int i = 1; i < count - 1; i++)
            {
                var current = bufferWithSlipFrame[i];
                var next = bufferWithSlipFrame[i + 1];
                
                if (current == SlipWrapper.EndReplace[0] && next == SlipWrapper.EndReplace[1])
                {
                    _buffer[j++] = SlipWrapper.End;
                    i++;
                }
                else if (current == SlipWrapper.EscReplace[0] && next == SlipWrapper.EscReplace[1])
                {
                    _buffer[j++] = SlipWrapper.Esc;
                    i++;
                }
                else
                {
                    _buffer[j++] = current;
                }
            }
            bufferWithSlipFrame.RemoveRange(0, count);
            return _buffer.AsSpan(0, j);
        }

        public SiLabFrame Parse(ReadOnlySpan<byte> silabFrame)
        {
            return new SiLabFrame(silabFrame);
        }
    }
}
