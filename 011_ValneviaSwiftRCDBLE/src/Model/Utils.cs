/*
 * Validates and formats MAC addresses and serial numbers. The MAC check accepts twelve hex digits,
 * or seventeen characters split by ':' or '-'. FormatMacAddress moves input toward colon-separated
 * form without validating it. The serial-number checks share a fourteen-digit test, and the
 * HopeToDevice validator then separates them: a meter number must pass it and a display number
 * must fail it.
 */
using System;
using System.Linq;
using Valnevia.Swift.HopeToDevice;
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.RCD.BLE.Model;

public static class Utils
{
    private const int LengthWithoutDelimiters = 12;
    private const int LengthWithDelimiters = 17;
    private const int FirstDelimiterIndex = 2;    // 00:00:00:00:00:00
    private const int DelimiterIndexStep = 3;
    
    public static bool IsMacValid(string mac)
    {
        if (string.IsNullOrEmpty(mac)) return false;
        // IsNullOrWhiteSpace already covers the empty case above and rejects a blank string of any
        // length.
        if(string.IsNullOrWhiteSpace(mac)) return false;

        if(mac.Length == LengthWithoutDelimiters) //000000000000
        {
            for (var i = 0; i < mac.Length; i++)
            {
                if (!IsHexDigit(mac[i])) return false;
            }
            return true;
        }
        
        if(mac.Length == LengthWithDelimiters) //00:00:00:00:00:00
        {
            // The character at index 2 sets the delimiter that every other separator position must
            // repeat, so mixed forms such as AA:BB-CC:DD:EE:FF are rejected.
            var delimiter = mac[FirstDelimiterIndex]; 
            if (delimiter is not (':' or '-')) return false;
            // i steps 0, 3, …, 15 over each hex pair; the delimiter check after the last pair is
            // skipped because index 17 is past the end.
            for (var i = 0; i < mac.Length; i += DelimiterIndexStep)
            {
                if (!IsHexDigit(mac[i]) || !IsHexDigit(mac[i + 1])) return false;
                var delimiterIndex = i + FirstDelimiterIndex;
                if (delimiterIndex < mac.Length && 
                    mac[delimiterIndex] != delimiter) return false;
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// char.IsDigit also accepts non-ASCII decimal digits, so those pass as hex digits too.
    /// </summary>
    public static bool IsHexDigit(this char c) => char.IsDigit(c) || (c is >= 'a' and <= 'f') || (c is >= 'A' and <= 'F');

    public static bool IsSerialNumberValidPrimitive(string? sn)
    {
        if (string.IsNullOrEmpty(sn)) return false;
        if (sn.Length != 14) return false;
        return sn.All(char.IsDigit);
    }

    /// <summary> This is maximally realistic check method */ </summary>
    public static bool IsMeterSerialNumberValid(string sn)
    {
        if ( !IsSerialNumberValidPrimitive(sn) ) return false;
        if ( !HopeToDeviceSingletone.HopeToDevice.IsSerialNumberValid(sn) ) return false;
        return true;
    }
    
    public static bool IsDpSerialNumberValid(string sn)
    {
        if ( !IsSerialNumberValidPrimitive(sn) ) return false;
        // Inverted test: a display number is one the meter validator rejects, so the same 14-digit
        // string cannot be valid as both.
        if ( HopeToDeviceSingletone.HopeToDevice.IsSerialNumberValid(sn) ) return false;
        return true;
    }
    
    public static string FormatMacAddress(string mac)
    {
        if (mac.Length == LengthWithoutDelimiters) return SeparateHexBytesWithColon(mac);

        if (mac.Length == LengthWithDelimiters && mac[FirstDelimiterIndex] == ':') return mac;

        // Replace swaps every occurrence of the index-2 character, so AA-BB-CC-DD-EE-FF becomes
        // AA:BB:CC:DD:EE:FF.
        if (mac.Length == LengthWithDelimiters)
        {
            //заменяем тот разделитель, что есть, на стандартный
            return mac.Replace(mac[FirstDelimiterIndex], ':');
        }

        // Any other even length is split into pairs anyway, e.g. 0A1B becomes 0A:1B; odd lengths
        // are returned unchanged.
        if (mac.Length % 2 == 0) return SeparateHexBytesWithColon(mac);  //авось сработает
        
        return mac;   //невалидный аккуратно возвращаем
    }
    
    /// <example> "000000000001"  =>  "00:00:00:00:00:01" </example>
    private static string SeparateHexBytesWithColon(string hex, char delimiter = ':')
    {
        // A string of n hex digits needs n/2 - 1 colons: 12 digits give 5, for a 17-character
        // result.
        var expectedCapacity = hex.Length / 2 - 1;
        var span = new char[hex.Length + expectedCapacity];
        var i = 0;
        for (int j = 0; j < hex.Length; j += 2)
        {
            span[j + i] = hex[j];
            span[j + 1 + i] = hex[j + 1];
            if (j + 2 < hex.Length) span[j + 2 + i] = delimiter;
            // i counts the pairs already written, which shifts later characters right by the
            // number of delimiters inserted so far.
            i += 1;
        }
        return new string(span);
    }

    /// <summary>
    /// True for decimal text in the range 0–65535.
    /// </summary>
    public static bool IsTwoBytes(string dec) => ushort.TryParse(dec, out _);

    /// <summary>
    /// Takes the hex text from index 4 onward, lowercases it and inserts ':' after its first two
    /// characters.
    /// </summary>
    public static string FormatTwoBytesOfMac(ushort twoBytesOfMac) =>
        HexHelper.ToHex((uint)twoBytesOfMac).Substring(4).ToLower().Insert(2, ":");

}
