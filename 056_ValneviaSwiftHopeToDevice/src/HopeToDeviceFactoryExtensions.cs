/*
 * Answers questions about a serial number through the factory's lookup. The getters return an
 * empty string or None when nothing matches. The validity check applies its rules in a fixed
 * order: length, exceptions, table lookup, then date positions.
 */
namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Набор методов-расширений для <see cref="HopeToDeviceFactory"/>.
    /// </summary>
    public static class HopeToDeviceFactoryExtensions
    {
        public static string GetDeviceName(this HopeToDeviceFactory factory, string serialNumber)
        {
            if (!factory.TryGetDeviceInfo(serialNumber, out var deviceInfo))
            {
                return string.Empty;
            }

            return deviceInfo.DeviceName;
        }

        public static DeviceType GetDeviceType(this HopeToDeviceFactory factory, string serialNumber)
        {
            if (!factory.TryGetDeviceInfo(serialNumber, out var deviceInfo))
            {
                return DeviceType.None;
            }

            // Casts the stored int straight to the enum, so a code with no DeviceType member comes
            // through as an unnamed enum value.
            return (DeviceType) deviceInfo.DeviceType;
        }

        public static string GetDeviceModelName(this HopeToDeviceFactory factory, string serialNumber)
        {
            if (!factory.TryGetDeviceInfo(serialNumber, out var deviceInfo))
            {
                return string.Empty;
            }

            return deviceInfo.DeviceCode;
        }

        public static bool IsSerialNumberExist(this HopeToDeviceFactory factory, string serialNumber)
        {
            return factory.TryGetDeviceInfo(serialNumber, out _);
        }

        /// <summary>
        /// Действительный ли серийный номер.
        /// </summary>
        public static bool IsSerialNumberValid(this HopeToDeviceFactory factory, string serialNumber)
        {
            if (serialNumber == null || serialNumber.Length != 14)
            {
                return false;
            }

            // Exceptions are checked before the table lookup, so the full exceptional number
            // passes even when its first six digits are not in the table.
            if (IsExceptionalSerialNumber(factory,serialNumber))
            {
                return true;
            }

            var deviceInfoExists = !ReferenceEquals(factory.GetDeviceInfo(serialNumber), DeviceCodeInfo.Default);
            if (!deviceInfoExists)
            {
                return false;
            }

            var yearSubstringIsNumbers = int.TryParse(SerialNumberUtils.GetYearSubstring(serialNumber), out var yearFromSn);

            if (!yearSubstringIsNumbers)
            {
                return false;
            }

            // Serials from year 22 on are accepted without checking positions 8–9.
            if (yearFromSn >= 22)
            {
                return true;
            }

            // Example: date "1715" fails because before year 18 positions 8–9 must be a month from
            // 1 to 12, while "1815" passes since year 18 onward allows up to 53. Reaching this
            // line already implies the device was found.
            var dateStrIsValid = SerialNumberUtils.IsDateStrValid(SerialNumberUtils.GetDateSubstring(serialNumber));

            return deviceInfoExists && dateStrIsValid;
        }

        private static bool IsExceptionalSerialNumber(HopeToDeviceFactory factory, string serialNumber)
        {
            if (serialNumber == SerialNumberUtils.ExceptionMK01Full)
            {
                return true;
            }

            var deviceExists =
                !ReferenceEquals(factory.GetDeviceInfo(serialNumber), DeviceCodeInfo.Default);

            // Positions 6–13, the date and the running number, as the exceptional value holds
            // both.
            var dataSubstring = serialNumber.Substring(6);

            // The device must be in the table. A matching tail on a prefix that is not in the
            // table is not exceptional.
            if (deviceExists && dataSubstring == SerialNumberUtils.ExceptionMeterDate)
            {
                return true;
            }

            return false;
        }
    }
}
