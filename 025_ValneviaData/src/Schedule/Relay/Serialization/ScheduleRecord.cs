/*
 * XML form of a schedule record, converted to and from Relay.ScheduleRecord. Both times are
 * XmlIgnore'd and serialized through string properties in xs:duration format, under the element
 * names SwitchOffTime and SwitchOnTime. Browsable(false) keeps those string helpers out of
 * property grids.
 */
using System;

namespace Valnevia.Data.Schedule.Relay.Serialization;

[Serializable]
public class ScheduleRecord
{
    /// <summary>
    /// Both flags start true, so XML without those elements deserializes with both switchings
    /// enabled.
    /// </summary>
    public ScheduleRecord()
    {
        IsSwitchOffEnabled = true;
        IsSwitchOnEnabled = true;
    }

    public ScheduleRecord(Relay.ScheduleRecord record)
    {
        if (record == null) throw new ArgumentNullException(nameof(record));

        Begin = record.Begin;
        End = record.End;
        SwitchOffTime = record.SwitchOffTime;
        SwitchOnTime = record.SwitchOnTime;
        IsSwitchOffEnabled = record.IsSwitchOffEnabled;
        IsSwitchOnEnabled = record.IsSwitchOnEnabled;
    }

    public DateTime Begin { get; set; }

    public DateTime End { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public System.TimeSpan SwitchOffTime { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public TimeSpan SwitchOnTime { get; set; }

    [System.ComponentModel.Browsable(false)]
    [System.Xml.Serialization.XmlElement(DataType = "duration", ElementName = "SwitchOffTime")]
    public string TurnOffTimeString
    {
        get
        {
            return System.Xml.XmlConvert.ToString(SwitchOffTime);
        }
        set
        {
            // Null or empty text gives a zero time; otherwise XmlConvert parses it, so PT1H30M
            // reads as one hour thirty.
            SwitchOffTime = string.IsNullOrEmpty(value) ? System.TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(value);
        }
    }

    [System.ComponentModel.Browsable(false)]
    [System.Xml.Serialization.XmlElement(DataType = "duration", ElementName = "SwitchOnTime")]
    public string TurnOnTimeString
    {
        get
        {
            return System.Xml.XmlConvert.ToString(SwitchOnTime);
        }
        set
        {
            // Same rule for the switch-on time.
            SwitchOnTime = string.IsNullOrEmpty(value) ? System.TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(value);
        }
    }

    public bool IsSwitchOffEnabled { get; set; }

    public bool IsSwitchOnEnabled { get; set; }
}
