/*
 * Decodes one scanner report payload: fixed header fields at indexes 0 to 9, then advertising
 * structures from index 10 onward, which are parsed into Items and checked for the connectable
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

public class BleScannerReportData
{
    public const int MinSize = 10;
    public BleScannerReportData(byte[] payload)
    {
        // Fewer than 10 bytes throws AdvDataException; exactly 10 bytes gives empty Items and
        // IsConnectable false.
        if (payload.Length < BleScannerReportData.MinSize)
        {
            throw new AdvDataException($"{nameof(BleScannerReportData)} длина меньне минимально возможной {BleScannerReportData.MinSize} (факт = {payload.Length}");
        }
        
        Address =  new (payload, 0);
        this.AddressType = (AddressType)payload[6];
        this.PrimaryPhy = (PrimaryPhy)payload[7];
        Rssi = payload[8];
        LenData = payload[9];
        // Data spans every byte from index 10 to the end regardless of LenData, and it wraps the
        // payload array without copying it.
        Data = payload.AsMemory(MinSize);
        Items = AdvertisingData.Parse(this.Data);
        // True if any Flags item has bit 0 set: a first byte of 0x05 gives true, and 0x06 gives
        // false.
        this.IsConnectable = this.Items.Any(x => x.Type == BleCommonDataType.Flags && (x.Value.Span[0] & (int)AdvertisingData.FlagsEnum.Connectable) > 0);
    }

    public BleAddress Address { get; }
    public AddressType AddressType { get; }
    public PrimaryPhy PrimaryPhy { get; }

    public byte Rssi { get; }
   
    public byte LenData { get; }
    public ReadOnlyMemory<byte> Data { get; }
    public IReadOnlyList<AdvertisingData> Items { get; }

    public bool IsConnectable { get; }

    public override string ToString()
    {
        return $"Addr: {Address}, {AddressType}, {PrimaryPhy}, RSSI={Rssi}, Items=[{string.Join(", ", Items)}]";
    }

    
}
