/*
 * XML form of a relay schedule, built from Relay.Schedule by converting each record and all three
 * night modes. The parameterless constructor lets XmlSerializer create an empty instance.
 */
using System;
using System.Linq;

namespace Valnevia.Data.Schedule.Relay.Serialization;

[Serializable]
public class Schedule
{
    public Schedule()
    {

    }

    public Schedule(Relay.Schedule schedule)
    {
        if(schedule == null) throw new ArgumentNullException(nameof(schedule));

        Records = new System.Collections.Generic.List<ScheduleRecord>(schedule.Records.Select(r => new ScheduleRecord(r)));
        // The first night mode is stored under the unnumbered name NightMode.
        NightMode = new ScheduleNightMode(schedule.NightMode1);
        NightMode2 = new ScheduleNightMode(schedule.NightMode2);
        NightMode3 = new ScheduleNightMode(schedule.NightMode3);
        Name = schedule.Name;
    }

    public System.Collections.Generic.List<ScheduleRecord> Records { get; set; }

    public ScheduleNightMode NightMode { get; set; }
    public ScheduleNightMode NightMode2 { get; set; }
    public ScheduleNightMode NightMode3 { get; set; }

    public string Name { get; set; }
}
