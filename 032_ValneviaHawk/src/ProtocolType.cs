namespace Valnevia.Hawk;

public enum ProtocolType
{
    /// <summary>
    /// https://www.spodes.ru/
    /// </summary>
    Spodes = 0x1,

    /// <summary>
    /// https://modbus.org/
    /// </summary>
    ModbusRtu = 0x2,

    /// <summary>
    /// https://www.ccontrols.com/pdf/MODBUS_APPLICATION_PROTOCOL_1_1b.pdf
    /// </summary>
    ModbusTcp = 0x3,

    /// <summary>
    /// Explicit values keep the numeric codes stable when members are reordered.
    /// </summary>
    IEC_1107 = 0x4,

    IEC_101 = 0x5,
    Server = 0x6,
}
