/*
 * Holds one power-quality event record with its start and end time, maximum deviation, summer flag
 * and three texts decoded from a packed integer code. The constructor stores the plain values and
 * calls ParseEventCode. That method cuts the code into bit fields with ParseBytesToInt and passes
 * each field to EventCodes to get its text. Every property except Index stays publicly settable
 * after construction.
 */
using System;
using System.Collections;
using System.Linq;
using VELRENIA.ViewModel.EPCLogs;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality
{
    public class EventLogRecord
    {
        private DateTime _startTime;
        private DateTime _endTime;
        private double _maxDeviation;
        private string _eventPhase;
        private string _eventMarking;
        private string _eventType;
        private bool _summer;

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        public double MaxDeviation
        {
            get { return _maxDeviation; }
            set { _maxDeviation = value; }
        }
        public string EventPhase
        {
            get { return _eventPhase; }
            set { _eventPhase = value; }
        }
        public string EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }
        public string EventMarking
        {
            get { return _eventMarking; }
            set { _eventMarking = value; }
        }
        public int Index { get; private set; }
        public bool Summer
        {
            get { return _summer; }
            set { _summer = value; }
        }

        public EventLogRecord(int index, DateTime startTime, DateTime endTime, double maxDeviation, int code, bool summer)
        {
            Index = index;
            StartTime = startTime;
            EndTime = endTime;
            MaxDeviation = maxDeviation;
            ParseEventCode(code);
            Summer = summer;
        }

        private void ParseEventCode(int code)
        {
            // The type comes from bits 0 to 7, the marking from bits 16 to 23 and the phase from
            // bits 8 to 10; bits 11 to 15 and 24 to 31 are ignored. For example, code 0x00020305
            // gives the fields 5, 2 and 3.
            EventType = EventCodes.EventText(ParseBytesToInt(code, 0, 7));
            EventMarking = EventCodes.MarkingText(ParseBytesToInt(code, 16, 23));
            EventPhase = EventCodes.PhaseText(ParseBytesToInt(code, 8, 10));
        }

        /// <summary>
        /// Returns the bits of code from startIndex to endIndex inclusive as a non-negative number,
        /// the same result as shifting right by startIndex and masking to the field width.
        /// </summary>
        private int ParseBytesToInt(int code, int startIndex, int endIndex)
        {
            int byteCount = endIndex - startIndex + 1;

            // The binary string lists the most significant bit first. Reversing it puts bit 0 at
            // index 0, so startIndex counts from the least significant bit.
            var codeStr = Convert.ToString(code, 2).PadLeft(32, '0');
            var codeArray = codeStr.Select((c) => byte.Parse(c.ToString()));
            byte[] b = codeArray.Reverse().ToArray();

            byte[] array = new byte[32];
            // Copies only the field into the low end of a zeroed array, so every higher position
            // stays 0. A start plus width beyond 32 makes Array.Copy throw.
            Array.Copy(b, startIndex, array, 0, byteCount);
            BitArray bitArray = new BitArray(32);
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == 1)
                {
                    bitArray[i] = true;
                }
            }
            byte[] responseByte = new byte[4];
            bitArray.CopyTo(responseByte, 0);
            return BitConverter.ToInt32(responseByte, 0);
        }
    }
}
