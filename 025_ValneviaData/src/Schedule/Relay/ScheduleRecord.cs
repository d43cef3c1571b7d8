/*
 * One schedule entry: a Begin–End span with a switch-off time and a switch-on time, each with its
 * own enable flag. It converts from the XML-serialization record and compares by value across all
 * six fields.
 */
using System;

namespace Valnevia.Data.Schedule.Relay;

public class ScheduleRecord : IEquatable<ScheduleRecord>
{
    /// <summary>
    /// All fields keep their defaults here, including both flags false. The serialization record's
    /// constructor instead enables both flags.
    /// </summary>
    public ScheduleRecord() 
    {
    }

    /// <summary>
    /// Copies every field from the serialization form; a null record throws ArgumentNullException.
    /// </summary>
    public ScheduleRecord(Serialization.ScheduleRecord record)
    {
        if (record == null) throw new ArgumentNullException(nameof(record));

        Begin = record.Begin;
        End = record.End;
        SwitchOffTime = record.SwitchOffTime;
        SwitchOnTime = record.SwitchOnTime;
        IsSwitchOffEnabled = record.IsSwitchOffEnabled;
        IsSwitchOnEnabled = record.IsSwitchOnEnabled;
    }

    public ScheduleRecord(
        DateTime begin,
        DateTime end,
        TimeSpan switchOffTime,
        TimeSpan switchOnTime,
        bool isSwitchOffEnabled,
        bool isSwitchOnEnabled
        ) : this()
    {
        Begin = begin;
        End = end;
        SwitchOffTime = switchOffTime;
        SwitchOnTime = switchOnTime;
        IsSwitchOffEnabled = isSwitchOffEnabled;
        IsSwitchOnEnabled = isSwitchOnEnabled;
    }

    /// <summary>
    /// Equal only when all six fields match; a null argument gives false.
    /// </summary>
    public bool Equals(ScheduleRecord other)
    {
        if(other == null) return false;

        return
            Begin == other.Begin &&
            End == other.End &&
            SwitchOffTime == other.SwitchOffTime &&
            SwitchOnTime == other.SwitchOnTime &&
            IsSwitchOffEnabled == other.IsSwitchOffEnabled &&
            IsSwitchOnEnabled == other.IsSwitchOnEnabled
            ;
    }
    public DateTime Begin { get; set; }

    public DateTime End { get; set; }
    public TimeSpan SwitchOffTime { get; set; }
    public bool IsSwitchOffEnabled { get; set; }

    public TimeSpan SwitchOnTime { get; set; }
    public bool IsSwitchOnEnabled { get; set; }
}
