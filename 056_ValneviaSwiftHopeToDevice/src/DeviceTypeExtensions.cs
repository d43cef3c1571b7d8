using System;

namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Набор методов-расширений для объекта <see cref="DeviceType"/>.
    /// </summary>
    public static class DeviceTypeExtensions
    {
        /// <summary>
        /// The En and Ru constants look alike, but the Ru ones use Cyrillic letters, so both
        /// spellings must be matched.
        /// </summary>
        private const string C03BShortEn = "C-03";
        private const string C03BShortRu = "С-03";

        private const string C04ShortEn = "C-04";
        private const string C04ShortRu = "С-04";

        private const string C05ShortEn = "C-05";
        private const string C05ShortRu = "С-05";

        private const string C07ShortEn = "C-07";
        private const string C07ShortRu = "С-07";

        private const string MK01AShortEn = "MK-01A";
        private const string MK01AShortRu = "МК-01А";

        private const string MK01WithoutAEn = "MK-01";
        private const string MK01WithoutARu = "МК-01";


        /// <summary>
        /// Получить короткое имя устройства.<br />
        /// </summary>
        public static string GetShortName(this DeviceType t)
        {
            // Always returns the Cyrillic spelling. None, Unknown and KPR fall through to the
            // throw, as does any new enum value.
            switch (t)
            {
                case DeviceType.C03B:
                    return C03BShortRu;
                case DeviceType.C04:
                    return C04ShortRu;
                case DeviceType.C05:
                    return C05ShortRu;
                case DeviceType.C07:
                    return C07ShortRu;
                case DeviceType.MK01A:
                    return MK01AShortRu;
                case DeviceType.MK01WithoutA:
                    return MK01WithoutARu;
                default:
                    throw new System.NotImplementedException("Забыли поддержать новый тип прибора");
            }
        }

        /// <summary>
        /// Является ли устройство классическим счетчиком.
        /// </summary>
        public static bool IsClassicMeter(this DeviceType t)
        {
            // C03B is not counted as a classic meter, and neither are the communicators.
            switch (t)
            {
                case DeviceType.C04:
                case DeviceType.C07:
                case DeviceType.C05:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Является ли устройство однофазным (т.е. не трехфазным).
        /// </summary>
        public static bool IsOnePhase(this DeviceType t)
        {
            // Only C05 is single-phase here. The check matches the ILorlaVexInfo version.
            if (t == DeviceType.C05)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Является ли устройство коммуникатором.
        /// </summary>
        public static bool IsCommincator(this DeviceType t)
        {
            if (t == DeviceType.MK01A || t == DeviceType.MK01WithoutA)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Определить тип устройства по названию, обнаруженному на схеме.
        /// </summary>
        /// <param name="deviceName">Название прибора, который нужно опросить.</param>
        /// <exception cref="NotImplementedException">Не смогли определить тип устройства.</exception>
        public static DeviceType GetTypeByName(string deviceName)
        {
            // Exact, case-sensitive match. TryGetTypeByName ignores case and returns null instead
            // of throwing.
            switch (deviceName)
            {
                case C03BShortEn:
                case C03BShortRu:
                    return DeviceType.C03B;

                case C04ShortEn:
                case C04ShortRu:
                    return DeviceType.C04;

                case C05ShortEn:
                case C05ShortRu:
                   return DeviceType.C05;

                case C07ShortEn:
                case C07ShortRu:
                    return DeviceType.C07;

                case MK01AShortEn:
                case MK01AShortRu:
                    return DeviceType.MK01A;

                case MK01WithoutAEn:
                case MK01WithoutARu:
                    return DeviceType.MK01WithoutA;

                default:
                    throw new NotImplementedException($"Не смог понять тип прибора по его имени {deviceName}");
            }
        }

        /// <summary>
        /// Попробовать определить тип устройства по названию, обнаруженному на схеме.
        /// </summary>
        /// <param name="deviceName">Название прибора, который нужно опросить.</param>
        /// <returns>Тип устройства</returns>
        public static DeviceType? TryGetTypeByName(string deviceName)
        {
            // Checks run in a fixed order, but every pattern is compared whole, so the order does
            // not change the result.
            if (IsMatch(deviceName, C03BShortEn, C03BShortRu))
            {
                return  DeviceType.C03B;
            }

            if (IsMatch(deviceName, C04ShortEn, C04ShortRu))
            {
                return  DeviceType.C04;
            }

            if (IsMatch(deviceName, C05ShortEn, C05ShortRu))
            {
                return  DeviceType.C05;
            }

            if (IsMatch(deviceName, C07ShortEn, C07ShortRu))
            {
                return  DeviceType.C07;
            }

            if (IsMatch(deviceName, MK01AShortEn, MK01AShortRu))
            {
                return  DeviceType.MK01A;
            }

            if (IsMatch(deviceName, MK01WithoutAEn, MK01WithoutARu))
            {
                return  DeviceType.MK01WithoutA;
            }

            return null;
        }

        /// <summary>
        /// Соответствует ли устройств одному из двух типов.
        /// </summary>
        /// <param name="deviceName">Тип устройства как строка.</param>
        /// <param name="pattern1">Первый вариант строки, которое бы соовтетствовало бы искомому устройству.</param>
        /// <param name="pattern2">Второй вариант строки, которое бы соовтетствовало бы искомому устройству.</param>
        private static bool IsMatch(string deviceName, string pattern1, string pattern2)
        {
            // Ordinal ignore-case does not treat Latin and Cyrillic look-alike letters as equal,
            // which is why both patterns are passed.
            return string.Equals(deviceName, pattern1, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(deviceName, pattern2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
