/*
 * Ushort codes for recorder types, numbered consecutively from 0x0001 up to 0x0007.
 */
namespace Valnevia.Hawk;

/// <summary>
/// Коды типов регистраторов
/// </summary>


public enum DeviceType : ushort {
    Spodes1Ph = 0x0001,
    Spodes3Ph = 0x0002,
    ValneviaC_04 = 0x0003,
    ValneviaC_05 = 0x0004,
    ValneviaC_07 = 0x0005,
    ValneviaMK_01 = 0x0006,
    ModbusIU = 0x0007,
}
