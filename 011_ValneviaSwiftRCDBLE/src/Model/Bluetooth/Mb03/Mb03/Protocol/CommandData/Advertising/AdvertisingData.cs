/*
 * Splits raw advertising bytes into length-type-value structures and renders each one for logs.
 * Parse calls ExtractValue in a loop, sharing the offset by reference; each call reads one
 * structure, moves the offset past it, and returns null at the end of the data or at a zero length
 * byte, which stops the loop. Values are slices of the input memory, not copies.
 */
using System.Collections.Generic;
using System;
using System.Text;
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

public class AdvDataException : Exception
{
    public AdvDataException(string message) : base(message)
    {
    }
}

public class AdvertisingData
{
    /// <summary>
    /// Bit 0 of a Flags structure's first byte is read as connectable by BleScannerReportData.
    /// </summary>
    [Flags]
    public enum FlagsEnum
    {
        None = 0,
        Connectable = 1
    }

    const int MinSize = 1;

    private AdvertisingData(byte len, BleCommonDataType type, ReadOnlyMemory<byte> value)
    {
        this.Len = len;
        this.Type = type;
        this.Value = value;
       
    }

    public byte Len { get; }
    public BleCommonDataType Type { get; }
    public ReadOnlyMemory<byte> Value { get; }

    public override string ToString()
    {
        return $"{this.Type}:{this.ValueToString()}";
    }

    private string ValueToString()
    {
        switch (this.Type)
        {
            case BleCommonDataType.CompleteLocalName:
            case BleCommonDataType.ShortenedLocalName:
                // Names are decoded as ASCII; every other type falls through to a hex string with
                // a space separator.
                return Encoding.ASCII.GetString(this.Value.ToArray());
        }
        return this.Value.ToArray().ToHexString(" ");
    }

    public static IReadOnlyList<AdvertisingData> Parse(ReadOnlyMemory<byte> scanerReportData)
    {
        // Empty input returns a shared empty array rather than a new list.
        if (scanerReportData.Length == 0) return Array.Empty<AdvertisingData>();
       
        List<AdvertisingData> results = new List<AdvertisingData>();
        AdvertisingData? item = null;
        int offset = 0;
        do
        {
            item = ExtractValue(scanerReportData, ref offset);
            if (item != null)
            {
                results.Add(item);
            }
        } while (item != null);
        return results;
    }
    
    private static AdvertisingData? ExtractValue(ReadOnlyMemory<byte> data, ref int offset)
    {
        if (offset == data.Length)
        {
            return null;
        }

        if (offset + 1 > data.Length)
        {
            throw new AdvDataException($"Косяк в длине последовательности. Попробуй извлесь данные из {data.Span.ToHexString(" ")} начиная с индеса {offset} ({data.Slice(offset).Span.ToHexString(" ")})");
        }

        var len = data.Span[offset];
        // A zero length byte ends parsing, and any later bytes are ignored.
        if (len == 0)
        {
            offset += 1;
            return null;
        }
        var type = (BleCommonDataType)data.Span[offset + 1];
        //Len играет роль конца последовательности
        if (len + 1 + offset > data.Length)
        {
            throw new AdvDataException($"Всё равно косяк в длине последовательности. Попробуй извлесь данные из {data.Span.ToHexString(" ")} начиная с индеса {offset} ({data.Slice(offset).Span.ToHexString(" ")})");
        }
        // Len counts the type byte plus the payload, so the payload is len-1 bytes. Example: 02 01
        // 06 gives len 2, type Flags, payload [06], and the offset advances by 3.
        var dataPayload = data.Slice(offset + 2, (len) - 1);

        offset += len + 1;
        return new AdvertisingData(len, type, dataPayload);
    }

}
