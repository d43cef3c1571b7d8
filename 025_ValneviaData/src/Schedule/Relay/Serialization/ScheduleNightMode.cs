/*
 * XML form of a night mode. Both TimeSpan properties are XmlIgnore'd and written through string
 * properties in xs:duration format, under the elements SwitchOffTime and SwitchOnTime. The Relay
 * date range is flattened into BeginDate and EndDate.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Valnevia.Data.Schedule.Relay.Serialization;

[Serializable]
public class ScheduleNightMode
{
    public ScheduleNightMode()
    {

    }

    /// <summary>
    /// Phase flags map from the SwitchOffPhase names to the TurnOffPhase names.
    /// </summary>
    public ScheduleNightMode(Relay.ScheduleNightMode nightMode)
    {
        if (nightMode == null) throw new ArgumentNullException(nameof(nightMode));
        SwitchOffTime = nightMode.SwitchOffTime;
        SwitchOnTime = nightMode.SwitchOnTime;
        TurnOffPhaseA = nightMode.SwitchOffPhaseA;
        TurnOffPhaseB = nightMode.SwitchOffPhaseB;
        TurnOffPhaseC = nightMode.SwitchOffPhaseC;
        BeginDate = nightMode.Range.Begin;
        EndDate = nightMode.Range.End;
    }

    [XmlIgnore]
    public TimeSpan SwitchOffTime { get; set; }

    [XmlIgnore]
    public TimeSpan SwitchOnTime { get; set; }

    public bool TurnOffPhaseA { get; set; }

    public bool TurnOffPhaseB { get; set; }

    public bool TurnOffPhaseC { get; set; }

    /// <summary>
    /// BeginString carries SwitchOffTime, not a date: two hours is written as PT2H and read back
    /// through XmlConvert.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.Xml.Serialization.XmlElement(DataType = "duration", ElementName = "SwitchOffTime")]
    public string BeginString
    {
        get
        {
            return XmlConvert.ToString(SwitchOffTime);
        }
        set
        {
            // A missing or empty element reads as a zero time instead of failing to parse.
            SwitchOffTime = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value);
        }
    }

    /// <summary>
    /// EndString carries SwitchOnTime in the same way.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.Xml.Serialization.XmlElement(DataType = "duration", ElementName = "SwitchOnTime")]
    public string EndString
    {
        get
        {
            return XmlConvert.ToString(SwitchOnTime);
        }
        set
        {
            SwitchOnTime = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value);
        }
    }

    public DateTime BeginDate { get; set; }

    public DateTime EndDate { get; set; }
}
