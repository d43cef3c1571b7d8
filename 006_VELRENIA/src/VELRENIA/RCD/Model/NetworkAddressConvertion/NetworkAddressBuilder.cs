using System;
using System.Linq;
using BitFieldUtils;
using RCD.Model;
using Valnevia.Swift.HopeToDevice;

namespace VELRENIA.RCD.Model.NetworkAddressConvertion
{
    /// <summary>
    /// Radio network address of a display or of its meter. In V2 a meter serial
    /// PPPPPPYYWWNNNN (prefix, year, month or week, number) gives 32 bits: number (14), week (6),
    /// year (7), counter type (2), display type (2), display flag (1). The prefix is not kept:
    /// it comes back from the catalogue by the counter type.
    /// </summary>
    public class NetworkAddressBuilder
    {
        private const int SerialLength = 14;
        private const int PrefixLength = 6;

        private struct AddressFields
        {
            [BitfieldLength(14)] public uint Number;
            [BitfieldLength(6)] public uint Week;
            [BitfieldLength(7)] public uint Year;
            [BitfieldLength(2)] public uint Counter;
            [BitfieldLength(2)] public uint Display;
            [BitfieldLength(1)] public uint IsDisplay;
        }

        private readonly AlgorithmVersion _version;
        private readonly uint _raw;

        public NetworkAddressBuilder(AlgorithmVersion version, uint rawNetworkAddress)
        {
            _version = version;
            _raw = rawNetworkAddress;
        }

        public CounterType CounterType => _version == AlgorithmVersion.V2 ? (CounterType)((_raw >> 27) & 0x3) : CounterType.Unknown;

        public DisplayType DisplayType => _version == AlgorithmVersion.V2 ? (DisplayType)((_raw >> 29) & 0x3) : DisplayType.dtUnknown;

        /// <summary>
        /// Two-digit year of manufacture of the meter.
        /// </summary>
        public byte Year => _version == AlgorithmVersion.V2 ? (byte)((_raw >> 20) & 0x7F) : (byte)0;

        public byte[] ToByteArray() => BitConverter.IsLittleEndian ? BitConverter.GetBytes(_raw) : BitConverter.GetBytes(_raw).Reverse().ToArray();

        public string GetSerialNumber()
        {
            if (_version != AlgorithmVersion.V2)
                return _raw.ToString();

            var prefix = HopeToDeviceXml.GetHopeCode(ToDeviceType(CounterType)) ?? 0;
            return $"{prefix:D6}{Year:D2}{(_raw >> 14) & 0x3F:D2}{_raw & 0x3FFF:D4}";
        }

        /// <summary>
        /// A counter type in the top bits marks V2; a plain V1 number leaves them zero.
        /// </summary>
        public static AlgorithmVersion AnalyseAlgorithmVersion(uint rawNetworkAddress) =>
            ((rawNetworkAddress >> 27) & 0x3) != 0 ? AlgorithmVersion.V2 : AlgorithmVersion.V1;

        public static AlgorithmVersion AnalyseAlgorithmVersion(string serialNumber) =>
            IsDigits(serialNumber, SerialLength) ? AlgorithmVersion.V2 : AlgorithmVersion.V1;

        /// <summary>
        /// A V2 serial is 14 digits whose month or week (digits 9-10) is 1 to 53.
        /// </summary>
        public static bool CheckSerialNumber(AlgorithmVersion version, string serialNumber)
        {
            if (version != AlgorithmVersion.V2 || !IsDigits(serialNumber, SerialLength))
                return false;
            var week = int.Parse(serialNumber.Substring(PrefixLength + 2, 2));
            return week >= 1 && week <= 53;
        }

        /// <summary>
        /// V2: the serial without its prefix (YYWWNNNN) as a number. V1: the number itself, or 0.
        /// </summary>
        public static uint GetNetworkAddressBySerialNumber(string serialNumber)
        {
            if (AnalyseAlgorithmVersion(serialNumber) == AlgorithmVersion.V2)
                return uint.Parse(serialNumber.Substring(PrefixLength));
            return uint.TryParse(serialNumber, out var address) ? address : 0;
        }

        public static NetworkAddressBuilder CreateDisplayNetworkAddress(
            AlgorithmVersion version, uint networkAddress, DisplayType displayType, CounterType counterType) =>
            Create(version, networkAddress, displayType, counterType, true);

        public static NetworkAddressBuilder CreateCounterNetworkAddress(
            AlgorithmVersion version, uint networkAddress, DisplayType displayType, CounterType counterType) =>
            Create(version, networkAddress, displayType, counterType, false);

        private static NetworkAddressBuilder Create(
            AlgorithmVersion version, uint networkAddress, DisplayType displayType, CounterType counterType, bool isDisplay)
        {
            if (version != AlgorithmVersion.V2)
                return new NetworkAddressBuilder(version, networkAddress);

            var fields = new AddressFields
            {
                Number = networkAddress % 10000,
                Week = networkAddress / 10000 % 100,
                Year = networkAddress / 1000000,
                Counter = (uint)counterType,
                Display = (uint)displayType,
                IsDisplay = isDisplay ? 1u : 0u
            };
            return new NetworkAddressBuilder(version, (uint)PrimitiveConversion.ToLong(fields));
        }

        private static DeviceType ToDeviceType(CounterType counterType)
        {
            switch (counterType)
            {
                case CounterType.ctS04: return DeviceType.DeviceType_ElectricitySwift04;
                case CounterType.ctS05: return DeviceType.DeviceType_ElectricitySwift05;
                case CounterType.ctS07: return DeviceType.DeviceType_ElectricitySwift07;
                default: return DeviceType.None;
            }
        }

        private static bool IsDigits(string text, int length) =>
            text != null && text.Length == length && text.All(c => c >= '0' && c <= '9');
    }
}
