namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Values are the raw DeviceType codes stored in the device file. Existing values must not be
    /// renumbered.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Тип устройства неизвестен.
        /// </summary>
        None = 0,

        /// <summary>
        /// С-03Б
        /// </summary>
        C03B = 1040028,

        /// <summary>
        /// С-04
        /// </summary>
        C04 = 1040004,

        /// <summary>
        /// С-05
        /// </summary>
        C05 = 1040005,

        /// <summary>
        /// С-07
        /// </summary>
        C07 = 1040007,

        /// <summary>
        /// МК-01А.
        /// </summary>
        MK01A = 1040001,

        /// <summary>
        /// МК-01
        /// </summary>
        MK01WithoutA = 1040055,

        /// <summary>
        /// Неизвестное устройство.
        /// </summary>
        Unknown = 1040065,
        /// <summary>
        /// KPR is not handled by GetShortName or by the name lookups.
        /// </summary>
        KPR = 200144,
        /// <summary>
        /// Names of the meter types under which the RCD app (006) looks them up.
        /// </summary>
        DeviceType_ElectricitySwift04 = C04,
        DeviceType_ElectricitySwift05 = C05,
        DeviceType_ElectricitySwift07 = C07,
        /// <summary>
        /// Names of the meter types whose DP-01 name prefix the BLE RCD app (011) picks (C04, C05, C07).
        /// </summary>
        DP0D = C04,
        DP0E = C05,
        DP0G = C07,
        /// <summary>Device types the SPODES driver (038) tells apart by serial number.</summary>
        ACRON_3_01_3D = 1040101,
        RCEM_100 = 1040102,
        RCEM_M_100 = 1040103,
        SPODES_3_03_B = 1040104,
    }
}
