/*
 * Holds a relay switching schedule: dated records with on and off times, plus three night modes
 * exposed both one by one and as an ordered list. It is saved and loaded as XML through the
 * Serialization.Schedule proxy, and loading always goes through the proxy constructor, so Copy is
 * a save-then-load round trip. Generate builds a year of records that never cross a month
 * boundary. Shift moves every record's times and wraps them at midnight.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Xml.Serialization;
using Valnevia.Data.Schedule.Relay.Serialization;
using Valnevia.Data.Properties;

namespace Valnevia.Data.Schedule.Relay
{
    public class Schedule : IEquatable<Schedule>
    {
        private readonly List<ScheduleRecord> _records;

        /// <summary>
        /// NightModes holds the same three instances as NightMode1..3, so a change made either way
        /// shows in both, and the list order is 1, 2, 3.
        /// </summary>
        public Schedule()
        {
            _records = new List<ScheduleRecord>();
            NightMode1 = new ScheduleNightMode();
            NightMode2 = new ScheduleNightMode();
            NightMode3 = new ScheduleNightMode();
            NightModes = new List<ScheduleNightMode> {NightMode1, NightMode2, NightMode3};
        }

        public static Schedule CreateInvalid()
        {
            return new Schedule {IsInvalid = true};
        }

        public bool IsInvalid { get; private set; }

        /// <summary>
        /// Data with no second night mode is treated as a single-mode schedule: mode 1 is widened
        /// to the whole year and modes 2 and 3 take their numbered defaults. IsInvalid is never set
        /// on this path.
        /// </summary>
        public Schedule(Serialization.Schedule proxy) : this()
        {
            foreach (Serialization.ScheduleRecord r in proxy.Records)
            {
                Add(new ScheduleRecord(r));
            }
            Name = proxy.Name;
            NightMode1.Set(proxy.NightMode);
            if (proxy.NightMode2 == null)
            {
                NightMode1.Range = DateRange.WholeYear;
                NightMode2.SetDefaultValues(2);
                NightMode3.SetDefaultValues(3);
            }
            else
            {
                NightMode2.Set(proxy.NightMode2);
                NightMode3.Set(proxy.NightMode3);
            }
        }

        public void Add(ScheduleRecord record)
        {
            _records.Add(record);
        }

        public void Remove(ScheduleRecord record)
        {
            _records.Remove(record);
        }

        public void SaveTo(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var proxy = new Serialization.Schedule(this);
            var serializer = new XmlSerializer(proxy.GetType());
            serializer.Serialize(stream, proxy);

        }

        public Schedule Copy()
        {
            using (var stream = new MemoryStream())
            {
                SaveTo(stream);
                // The rewind is needed because SaveTo leaves the position at the end, where
                // deserialization would find no XML. The copy gets new record objects built from
                // that XML.
                stream.Seek(0, SeekOrigin.Begin);
                return LoadFrom(stream);
            }            
        }

        public void Shift(TimeSpan onTimeShift, TimeSpan offTimeShift)
        {
            foreach (ScheduleRecord record in Records)
            {
                record.SwitchOnTime = AddShift(record.SwitchOnTime, onTimeShift);
                record.SwitchOffTime = AddShift(record.SwitchOffTime, offTimeShift);
            }
        }

        /// <summary>
        /// Wraps at most once. 23:00 plus 2h gives 25:00, which becomes 01:00; 01:00 minus 3h gives
        /// -02:00, which becomes 22:00. A shift of more than a day can leave the result outside 0
        /// to 24 hours.
        /// </summary>
        public static TimeSpan AddShift(TimeSpan time, TimeSpan shiftValue)
        {
            time = time.Add(shiftValue);
            if (time.Ticks < 0)
            {
                time = time.Add(new TimeSpan(1, 0, 0, 0));
            }
            else if (time.TotalDays >= 1)
            {
                time = time.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            return time;
        }

        public static Schedule LoadFrom(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var serializer = new XmlSerializer(typeof(Serialization.Schedule));
            return new Schedule((Serialization.Schedule)serializer.Deserialize(stream));
        }

        public static Schedule LoadFrom(byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            return LoadFrom(new MemoryStream(buffer));
        }

        /// <summary>
        /// Accepted input: a period of 1 to 10 days, times of at most 24 hours, and an on time that
        /// differs from the off time.
        /// </summary>
        public static Schedule Generate(int periodInDays, TimeSpan switchOnTime, TimeSpan switchOffTime)
        {
            if (periodInDays < 1 || periodInDays > 10)
                throw new ArgumentOutOfRangeException("periodInDays");

            if (switchOnTime.TotalHours > 24)
                throw new ArgumentOutOfRangeException("switchOnTime");

            if (switchOffTime.TotalHours > 24)
                throw new ArgumentOutOfRangeException("switchOffTime");

            if (switchOffTime == switchOnTime)
                throw new ArgumentException(Resources.SwitchOnTimeCannotEqualsSwitchOffTime, "switchOnTime");

            // 2000 is a leap year, so the template year includes February 29.
            var date = new DateTime(2000, 1, 1);
            var endOfYear = new DateTime(2001, 1, 1);

            var schedule = new Schedule();
            while (date < endOfYear)
            {
                // This counts the days left in the month from date, not the month's length, so
                // each record is cut at month end. With a 10-day period, January yields 1–10,
                // 11–20, 21–30 and a one-day record for the 31st.
                int daysInCurrentMonth = (int)(new DateTime(date.Year, date.Month, 1).AddMonths(1) - date)
                    .TotalDays;
                int days = Math.Min(periodInDays, daysInCurrentMonth);
                var end = date.AddDays(days).AddSeconds(-1);
                // Gives February 29 a record of its own. From Feb 21 with a 10-day period, 9 days
                // remain and the end falls on Feb 29 23:59:59; it is pulled back to Feb 28, so the
                // next pass starts on the 29th and covers that day alone.
                if (date.Month == 2 && date.Day != 29 && end.Month == 2 && end.Day == 29)
                    end = end.AddDays(-1);
                schedule.Add(new ScheduleRecord(date, end, switchOffTime, switchOnTime, true, true));
                date = end.AddSeconds(1);
            }

            // The default night modes split the year into Jan–Mar, Apr–Jul and Aug–Dec, each with
            // a 02:00 off time and a 04:00 on time.
            schedule.NightMode1.Range = new DateRange(new DateTime(2000, 1, 1), new DateTime(2000, 3, 31));
            schedule.NightMode1.SwitchOffTime = new TimeSpan(2, 0, 0);
            schedule.NightMode1.SwitchOnTime = new TimeSpan(4, 0, 0);

            schedule.NightMode2.Range = new DateRange(new DateTime(2000, 4, 1), new DateTime(2000, 7, 31));
            schedule.NightMode2.SwitchOffTime = new TimeSpan(2, 0, 0);
            schedule.NightMode2.SwitchOnTime = new TimeSpan(4, 0, 0);

            schedule.NightMode3.Range = new DateRange(new DateTime(2000, 8, 1), new DateTime(2000, 12, 31));
            schedule.NightMode3.SwitchOffTime = new TimeSpan(2, 0, 0);
            schedule.NightMode3.SwitchOnTime = new TimeSpan(4, 0, 0);
            return schedule;
        }

        /// <summary>
        /// A read-only view of the live list; the indexer below can still replace entries.
        /// </summary>
        public IReadOnlyList<ScheduleRecord> Records => _records;

        public ScheduleNightMode NightMode1 { get; }
        public ScheduleNightMode NightMode2 { get; }
        public ScheduleNightMode NightMode3 { get; }

        public IReadOnlyList<ScheduleNightMode> NightModes { get; }

        public int RecordsCount => _records.Count;

        public ScheduleRecord this[int index] 
        {
            get { return _records[index]; }
            set { _records[index] = value; }
        }

        public string Name { get; set; }

        /// <summary>
        /// Compares night modes and records in order, each with its own Equals; Name and IsInvalid
        /// are not part of equality.
        /// </summary>
        public bool Equals(Schedule other)
        {
            if (other == null) return false;
            bool nightModesIsEquals = NightModes.SequenceEqual(other.NightModes);
            bool recordsIsEquals = Records.SequenceEqual(other.Records);
            return nightModesIsEquals && recordsIsEquals;
        }

        /// <summary>
        /// Combines the records in order and then the three night modes, the same fields Equals
        /// compares.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1682144987;
            foreach (var record in Records)
            {
                hash = hash*-1521134295 + record.GetHashCode();
            }
            hash = hash*-1521134295 + NightMode1.GetHashCode();
            hash = hash*-1521134295 + NightMode2.GetHashCode();
            hash = hash*-1521134295 + NightMode3.GetHashCode();
            return hash;
        }
    }
}
