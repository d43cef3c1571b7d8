/*
 * Type codes of advertising data structures; a structure's type byte is cast straight into this
 * enum, so codes not listed here survive as plain numbers.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

public enum BleCommonDataType
{
    /// <summary>
    /// Bit 0 of this structure's first value byte decides IsConnectable in a scanner report.
    /// </summary>
    Flags  = 0x01,
    IncompleListOf16BitServiceClassUUIDs = 0x02,
    CompleListOf16BitServiceClassUUIDs = 0x03,
    IncompleListOf32BitServiceClassUUIDs = 0x04,
    CompleListOf32BitServiceClassUUIDs = 0x05,
    IncompleListOf128BitServiceClassUUIDs = 0x06,
    CompleListOf128BitServiceClassUUIDs = 0x07,
    ShortenedLocalName = 0x08,
    CompleteLocalName = 0x09,
    TxPowerLevel = 0x0A,
    ClassOfDevice = 0x0D,
    SimplePairingHash_C192= 0x0E,
    SimplePairingRandomizer_R192 = 0x0F,
    DeviceId = 0x10,

    Manufacturer_Specific_Data = 0xFF,
   
}
