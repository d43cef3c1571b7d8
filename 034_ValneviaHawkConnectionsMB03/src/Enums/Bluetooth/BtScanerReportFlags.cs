/*
 * Byte of Bluetooth scan-report flags that can combine: 0x03 means both connectable and scannable.
 */
using System;

namespace Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;

[Flags]
enum BtScanerReportFlags : byte
{
    Connectable = 0X01,
    Scannable = 0x02
}
