using System;
using Grid;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core
{
    /// <summary>
    /// A year relay schedule of the repository: a space object whose ScheduleYear property holds
    /// the schedule in its saved form.
    /// </summary>
    public class ScheduleObject : BaseObject
    {
        internal ScheduleObject(IObjectBase scheduleObject) : base(scheduleObject)
        {
            var data = scheduleObject.Get<byte[]>(PropertyType.ScheduleYear);
            Schedule = data == null || data.Length == 0 ? new Schedule() : Schedule.LoadFrom(data);
            Schedule.Name = Name;
        }

        public Schedule Schedule { get; }
    }

    /// <summary>
    /// A schedule found for a device's data, with the shifts of its switch off and on times.
    /// </summary>
    public class ScheduleObjectWithOffset
    {
        public ScheduleObjectWithOffset(ScheduleObject schedule, TimeSpan switchOffTimeOffset, TimeSpan switchOnTimeOffset)
        {
            Schedule = schedule ?? throw new ArgumentNullException(nameof(schedule));
            SwitchOffTimeOffset = switchOffTimeOffset;
            SwitchOnTimeOffset = switchOnTimeOffset;
        }

        public ScheduleObject Schedule { get; }

        public TimeSpan SwitchOffTimeOffset { get; }

        public TimeSpan SwitchOnTimeOffset { get; }
    }
}
