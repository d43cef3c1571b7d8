namespace Valnevia.Hawk;

/// <summary>
/// Типы драйверов
/// </summary>
public enum DriverType : ushort
{
    /// <summary>
    /// Spodes
    /// </summary>
    Spodes = 0x1,

    /// <summary>
    /// Modbus
    /// </summary>
    Modbus = 0x2,
}
