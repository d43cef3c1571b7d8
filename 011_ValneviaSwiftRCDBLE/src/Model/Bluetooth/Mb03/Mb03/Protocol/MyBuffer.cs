/*
 * Accumulates incoming bytes and cuts complete SLIP packets out of them. Garbage before the first
 * End marker is dropped, and a run of End markers is collapsed to one. The bytes up to the next
 * End are then unescaped by SlipUnwrapper and parsed into a SiLabFrame. Bytes of an incomplete
 * packet stay in the list for the next call, so one byte stream needs one instance.
 */
using System.Diagnostics.CodeAnalysis;
using Valnevia.Swift.Utils.Helpers;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol
{
    public class MyBuffer
    {
        private readonly List<byte> _buffer = new(100);
        private readonly SlipUnwrapper _uwnrapper = new();
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Because this is an iterator, the bytes are appended only when enumeration starts. It
        /// then yields frames until no complete packet remains. An exception from a bad frame ends
        /// the enumeration, but that packet's bytes have already been removed by then.
        /// </summary>
        public IEnumerable<SiLabFrame> AddToBufferAndGetFrames(ReadOnlyMemory<byte> bytes)
        {
            AddToBuffer(bytes);
            while (TryBiteOutTheFrame(out var frame)) yield return frame;
        }


        private void AddToBuffer(ReadOnlyMemory<byte> bytes)
        {
            _buffer.AddRange(bytes.Span);
        }

        private bool TryBiteOutTheFrame([MaybeNullWhen(false)] out SiLabFrame frame)
        {
            frame = null;
            if (_buffer.Count == 0) return false;
            if (_buffer[0] != SlipWrapper.End) RemoveGarbade();
            if (_buffer.Count < SlipWrapper.MinSlipFrameSize) //Даже если в нём один End, мы не заберём данные из него. Если больше одного End, то его тоже не заберём. Будет всегда лишний End отставаться в буфере  
                return false;
            RemoveUnnecessaryEndMarkers();
            if (_buffer.Count < SlipWrapper.MinSlipFrameSize) return false;
            return TryBiteOutFrameFromSlipBytes(out frame);
        }

        private void RemoveGarbade()
        {
            var indexNValid = _buffer.IndexOf(SlipWrapper.End);
            if (indexNValid == -1)
            {
                _logger.Warn("Обнаружен мусор, но выкусить его не можем, т.к. не найдено начало Slip-кадра");
                return;
            }
            var garbade = _buffer.GetRange(0, indexNValid).ToArray();
            _buffer.RemoveRange(0, indexNValid);
            _logger.Warn($"Обнаружен мусор, и он был выброшен. Мусор: '{garbade.ToHexString(" ")}'");
        }

        private bool TryBiteOutFrameFromSlipBytes([MaybeNullWhen(false)] out SiLabFrame frame)
        {
            var padding = 1; //Мы всегда пропускаем маркер End в начале, иначе, если кадр кривой(End, данные,...), то не вычависть его из буфера
            // Searching from index 1 skips the opening End, so the search finds the closing one. A
            // count of secondEnd + 1 covers both markers: C0 x y C0 gives secondEnd 3 and count 4.
            var secondEnd = _buffer.IndexOf(SlipWrapper.End, padding);
            if (secondEnd != -1)
            {
                var silabFrameBuffer = _uwnrapper.UnstaffAndRemoveSourceSlipFrameFromList(_buffer, secondEnd + padding); 
                frame = _uwnrapper.Parse(silabFrameBuffer);
                return true;
            }
            frame = null;
            return false;
        }

        private void RemoveUnnecessaryEndMarkers()
        {
            var firstNotEnd = -1;
            firstNotEnd = _buffer.FindIndex(x => x != SlipWrapper.End);
            if (_buffer.Count <= 1) return;
            // If only End bytes are present, the last one is kept as a possible opening marker.
            // Otherwise C0 C0 C0 01 has firstNotEnd 3, so two bytes are removed, leaving C0 01.
            if (firstNotEnd == -1)
            {
                _buffer.RemoveRange(0, _buffer.Count - 1);
            }
            else if (firstNotEnd > 1)
            {
                _buffer.RemoveRange(0, firstNotEnd - 1);
            }
        }
    }
}
