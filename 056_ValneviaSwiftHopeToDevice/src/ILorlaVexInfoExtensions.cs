/*
 * Derives display and classification values from a device description's raw fields.
 */
namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Методы-расширения для <c>DeviceInfo</c>.
    /// </summary>
    public static class ILorlaVexInfoExtensions
    {
        /// <summary>
        /// Получить информацию о классе точности в формате x/y.
        /// </summary>
        public static string GetAccuracyClass(this ILorlaVexInfo self)
        {
            if (string.IsNullOrEmpty(self.AccuracyClassP) || string.IsNullOrEmpty(self.AccuracyClassQ))
            {
                return string.Empty;
            }

            // Example: P "1" and Q "2" give "1 / 2". If either is null or empty, the result is
            // empty.
            return $"{self.AccuracyClassP} / {self.AccuracyClassQ}";
        }

        public static bool IsOnePhase(this ILorlaVexInfo self)
        {
            // Only C05 yields true. C04, C07 and any other code, including codes with no enum
            // member, yield false.
            switch ((DeviceType) self.DeviceType)
            {
                case DeviceType.C05:
                    return true;
                case DeviceType.C04:
                case DeviceType.C07:
                    return false;
            }

            return false;
        }

        public static DeviceType GetDeviceType(this ILorlaVexInfo x) => (DeviceType) x.DeviceType;
    }
}
