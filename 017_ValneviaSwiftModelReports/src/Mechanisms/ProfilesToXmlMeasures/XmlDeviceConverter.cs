/*
 * Turns an XML device built from profiles into the storage Device that MeasuresStorage.Save
 * writes. Header fields are copied and the GMT shift is attached. Each non-empty measure channel
 * then becomes a Channel whose rows hold the reading, its consumption since the previous reading,
 * the period and an impulse count, and the channel's type and name come from its interval and
 * measure type.
 */
using System.Diagnostics.CodeAnalysis;
using Grid.MeteringsStorageXML.XML.Old;
using Valnevia.Data.Measures;
using Valnevia.Measures.Storage.Xml;
using Device = Grid.MeteringsStorageXML.XML.Old.Device;

namespace Valnevia.Swift.Model.Reports.Mechanisms.ProfilesToXmlMeasures;

internal static class XmlDeviceConverter
{
    public static Device Convert(
        Valnevia.Measures.Storage.Xml.Device xmlDevice,
        int gmtShift)
    {
        // Ki and Ku are cast to int, so any fractional part is dropped.
        var device = new Device()
        {
            Name = xmlDevice.SerialNumber,
            Type = xmlDevice.TypeId,
            DeviceConst = xmlDevice.Const,
            Id = xmlDevice.UIID,
            Ki = (int)xmlDevice.Ki,
            Ku = (int)xmlDevice.Ku,
            Range = xmlDevice.Range,
            SerialNumber = xmlDevice.SerialNumber,
            DaylightMode = xmlDevice.DaylightMode,
            GmtShift = gmtShift,
        };

        foreach (var commonMeasureParam in xmlDevice.MeasureChannels)
        {
            // Empty channels are skipped, so the result can have fewer channels than its source.
            if (commonMeasureParam.RawMeasures.Count == 0) continue;
            
            // Sorted by timestamp because consumption is the difference from the previous reading;
            // Begin and End span the first to the last reading.
            var measures = commonMeasureParam.RawMeasures.OrderBy(m => m.Timestamp).ToArray();
            var timeBegin = measures[0].Timestamp;
            var timeEnd = measures[^1].Timestamp;

            var type = ConvertMeasureType(commonMeasureParam, out var channelName);
            var channel = new Channel() { Type = type, Name = channelName, Begin = timeBegin, End = timeEnd };
            
            // Starts at 1 because the first reading only serves as the base for consumption, so n
            // readings give n - 1 rows, and a channel with one reading is added with no rows.
            for (var i = 1; i < measures.Length; i++)
            {
                int period;
                if (commonMeasureParam.Interval == IntervalType.Day)
                {
                    period = 86400;
                }
                else if (commonMeasureParam.Interval == IntervalType.Month)
                {
                    // Length of the month ending at this timestamp, in seconds: if the preceding
                    // month has 30 days, this is 30 * 86400 = 2,592,000.
                    period = (int)(measures[i].Timestamp - measures[i].Timestamp.AddMonths(-1)).TotalSeconds;
                }
                else
                {
                    period = xmlDevice.Profile1Period;
                }

                // Indication and Impulses come from the reading itself, while Consumption is the
                // difference from the previous sorted reading.
                var row = new Row()
                {
                    Flags = (short)measures[i].Validity,
                    Timestamp = measures[i].Timestamp,
                    Winter = measures[i].Season == Season.WinterTime,
                    Period = period,
                    Indication = measures[i].Value,
                    Consumption = measures[i].Value - measures[i - 1].Value,
                    Impulses = ToImpulse(measures[i].Value, xmlDevice.EnergyToImpulsesK, xmlDevice.EnergyToImpulsesDivider),
                };
                
                channel.Data.Rows.Add(row);
            }
            
            device.Channels.Add(channel);
        }
        
        return device;
    }

    private static int ConvertMeasureType(
        MeasureChannel xmlChannel,
        [NotNull] out string? channelName)
    {
        // Type is 1000 for day or 1010 for month, plus 1 to 4 by measure, so a month reverse
        // active channel gives 1012 and the name "Активная обратная (Месяц)". Any other interval,
        // or a Type carrying tariff or phase offsets, throws NotImplementedException.
        var type = 0;
        channelName = string.Empty;

        if (xmlChannel.Interval == IntervalType.Day)
        {
            type = 1000;
            channelName = "(Сутки)";
        }
        else if (xmlChannel.Interval == IntervalType.Month)
        {
            type = 1010;
            channelName = "(Месяц)";
        }
        else
        {
            throw new NotImplementedException();
        }

        switch (xmlChannel.Type)
        {
            case (int)MeasureType.EnergyPlusActiveSum:
                type += 1;
                channelName = $"Активная прямая {channelName}";
                break;
            case (int)MeasureType.EnergyMinusActiveSum:
                type += 2;
                channelName = $"Активная обратная {channelName}";
                break;
            case (int)MeasureType.EnergyPlusReactiveSum:
                type += 3;
                channelName = $"Реактивная прямая {channelName}";
                break;
            case (int)MeasureType.EnergyMinusReactiveSum:
                type += 4;
                channelName = $"Реактивная обратная {channelName}";
                break;
            default:
                throw new NotImplementedException();
        }

        return type;
    }

    private static ulong ToImpulse(double energy, double energyToImpK, double energyToImpDiv)
    {
        // Rounds half up by adding 0.5 before truncation: 0.00011 * 5000 / 1 = 0.55, plus 0.5
        // gives 1.05, which becomes 1.
        return (ulong)((energy * energyToImpK) / energyToImpDiv + 0.5d);
    }
}
