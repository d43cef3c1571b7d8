/*
 * In-memory night mode: within a date range, phases A, B and C can each be switched off between
 * SwitchOffTime and SwitchOnTime. Set copies values from the XML-serialization form and rebuilds
 * Range from its separate dates. SetDefaultValues applies presets for night modes 2 and 3.
 */
using System;
namespace Valnevia.Data.Schedule.Relay;

public class ScheduleNightMode : IEquatable<ScheduleNightMode>
{
    public DateRange Range { get; set; }

    public TimeSpan SwitchOffTime { get; set; }

    public TimeSpan SwitchOnTime { get; set; }

    public bool SwitchOffPhaseA { get; set; }

    public bool SwitchOffPhaseB { get; set; }

    public bool SwitchOffPhaseC { get; set; }

    /// <summary>
    /// Enabled only when at least one phase is switched off; the times and the range alone do not
    /// enable it.
    /// </summary>
    public bool IsEnabled => SwitchOffPhaseA || SwitchOffPhaseB || SwitchOffPhaseC;

    /// <summary>
    /// Value equality over the range, both times and the three phase flags. IsEnabled follows from
    /// the flags, so it needs no separate check.
    /// </summary>
    public bool Equals(ScheduleNightMode other)
    {
        if (other == null) return false;

        return 
            SwitchOffTime == other.SwitchOffTime && 
            SwitchOnTime == other.SwitchOnTime &&
            SwitchOffPhaseA == other.SwitchOffPhaseA &&
            SwitchOffPhaseB == other.SwitchOffPhaseB &&
            SwitchOffPhaseC == other.SwitchOffPhaseC &&
            Range.Equals(other.Range);
    }
    /// <summary>
    /// Hashes the same fields plus IsEnabled, which follows from the flags, so equal objects still
    /// hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hashCode = 1696463199;
            hashCode = hashCode * -1521134295 + Range.GetHashCode();
            hashCode = hashCode * -1521134295 + SwitchOffTime.GetHashCode();
            hashCode = hashCode * -1521134295 + SwitchOnTime.GetHashCode();
            hashCode = hashCode * -1521134295 + SwitchOffPhaseA.GetHashCode();
            hashCode = hashCode * -1521134295 + SwitchOffPhaseB.GetHashCode();
            hashCode = hashCode * -1521134295 + SwitchOffPhaseC.GetHashCode();
            hashCode = hashCode * -1521134295 + IsEnabled.GetHashCode();
            return hashCode;
        }
    }

    internal void Set(Serialization.ScheduleNightMode nightMode)
    {
        if (nightMode == null) throw new ArgumentNullException(nameof(nightMode));

        SwitchOffTime = nightMode.SwitchOffTime;
        SwitchOnTime = nightMode.SwitchOnTime;
        SwitchOffPhaseA = nightMode.TurnOffPhaseA;
        SwitchOffPhaseB = nightMode.TurnOffPhaseB;
        SwitchOffPhaseC = nightMode.TurnOffPhaseC;
        Range = new DateRange(nightMode.BeginDate, nightMode.EndDate);
    }
    /// <summary>
    /// Numbers 2 and 3 get non-overlapping ranges and a 02:00 to 04:00 off window; any other number
    /// throws NotImplementedException. The phase flags are left untouched, so the night mode stays
    /// disabled unless phases were already set.
    /// </summary>
    internal void SetDefaultValues(int numberOfNightMode)
    {
        if (numberOfNightMode == 2)
        {
            Range = new DateRange(new DateTime(2000, 4, 1), new DateTime(2000, 7, 31));
            SwitchOffTime = new TimeSpan(2, 0, 0);
            SwitchOnTime = new TimeSpan(4, 0, 0);
        }
        else if (numberOfNightMode == 3)
        {
            Range = new DateRange(new DateTime(2000, 8, 1), new DateTime(2000, 12, 31));
            SwitchOffTime = new TimeSpan(2, 0, 0);
            SwitchOnTime = new TimeSpan(4, 0, 0);
        }
        else
            throw new NotImplementedException();
    }
}
