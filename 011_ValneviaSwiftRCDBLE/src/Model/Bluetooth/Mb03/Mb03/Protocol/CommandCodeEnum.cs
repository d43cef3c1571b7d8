namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;

/// <summary>
/// One-byte code for the radio protocol.
/// </summary>
public enum WirelessProtocol : byte
{
    None = 0x00,
    ZigBee = 0x01,
    BLE = 0x02,
}
/// <summary>
/// Byte codes for modem operations; the numeric suffix in each name must match its value.
/// </summary>
public enum CommandCode : byte
{
    Nop_0x02 = 0x02, // Операция nop (0x02)
    VerisonGet_0x03 = 0x03, // Операция VersionGet (0x03)
    ZigBeeEnergyScanStart_0x18 = 0x18, //      ZigBeeEnergyScanStart (0x18)
    BluetoothFrameToRemoteNodeSend_0x23 = 0x23, //      BluetoothFrameToRemoteNodeSend (0x23)
    BluetoothStatusFrameToRemoteNodeSend_0x24 = 0x24, //      BluetoothStatusFrameToRemoteNodeSend (0x24)
    BluetoothFrameFromRemoteNode_0x25 = 0x25, //         BluetoothFrameFromRemoteNode (0x25)
    BluetoothConnectionClose_0x29 = 0x29, //         BluetoothConnectionClose (0x29)
    BluetoothStatusConnectionClose_0x2A = 0x2A, //           BluetoothStatusConnectionClose (0x2A)
    BluetoothConnectionOpenedInfo_0x2D = 0x2D, //           BluetoothConnectionOpenedInfo (0x2D)    
    BleScanerStart_0x30 = 0x30, //  Включить сканирование (0x30)
    BleScanerStop_0x31 = 0x31, //   Отключить сканирование (0x31)
    BleScanerReport_0x32 = 0x32, //   Возврат результатов (0x32)
    BleConnectionOpen_0x33 = 0x33, // Открытие BLE соединения с удаленным узлом
    BluetoothPasskeyConfirmResult_0x34 = 0x34, //BluetoothPasskeyConfirmResult
    BluetoothPasskeyRequest_0x35 = 0x35, //BluetoothPasskeyRequest
}

/// <summary>
/// One-byte frame kind: Request, Response or Indicator, the last sent unasked.
/// </summary>
public enum FrameType : byte
{
    Request = 0x00,
    Response = 0x01,
    Indicator = 0x02,
}
