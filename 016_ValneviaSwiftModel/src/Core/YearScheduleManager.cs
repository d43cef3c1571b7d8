/*
 * Keeps the in-memory list of year schedules in step with the year schedules root of the address
 * space. Adding creates an address-space object and a wrapping ScheduleObject, removing deletes
 * both, and each change raises an event after the lock is released. A read-write lock guards the
 * list; the address-space calls in Add happen outside it and the one in Remove inside it.
 * FindByData looks for a stored schedule that equals the raw data or matches it up to constant
 * switching-time shifts, and FindByDataAsync runs the same search on a task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Grid;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Strings.Properties;
using Thread.Utils;

namespace Valnevia.Swift.Model.Core
{
    internal class YearScheduleManager : IYearScheduleManager
    {
        #region Construction

        /// <summary>
        /// Fails with SwiftException when the year schedules root cannot be obtained. The given
        /// schedules are copied into a new list, so later changes to the caller's sequence are not
        /// seen.
        /// </summary>
        public YearScheduleManager(IAddressSpace space, IRightLogic logic, IEnumerable<ScheduleObject> schedules)
        {
            _space = space ?? throw new ArgumentNullException(nameof(space));
            _repositoryRoot = _space.Root(ObjectConsts.YearSchedulesRoot, true);
            if (_repositoryRoot == null)
                throw new SwiftException(Resources.YearSchedulesRootNotFound);

            _logic = logic ?? throw new ArgumentNullException(nameof(logic));
            if (schedules == null)
                throw new ArgumentNullException(nameof(schedules));
            _schedules = schedules.ToList();
            _sync = new SlimSync();
        }

        #endregion

        #region Public

        /// <summary>
        /// Seeds the new object's ScheduleYear property with the bytes of the default schedule
        /// file, resolved against the folder of the assembly that called this method. A missing
        /// file throws before any object is added.
        /// </summary>
        public ScheduleObject Add()
        {
            byte[] srcData = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), Properties.Settings.Default.DefaultYearScheduleFilePath));
            IObjectBase scheduleObject = _logic.Add(_repositoryRoot, ObjectConsts.YearScheduleSour2);
            scheduleObject.Set<byte[]>(PropertyType.ScheduleYear, srcData);
            ScheduleObject tempSchedule = new ScheduleObject(scheduleObject);
            _sync.BeginWrite();
            try
            {
                _schedules.Add(tempSchedule);
            }
            finally { _sync.EndWrite(); }
            if (ScheduleAdded != null)
                EventArgExtensions.Raise(new TypedEventArgs<ScheduleObject>(tempSchedule), this, ref ScheduleAdded);
            return tempSchedule;
        }
        /// <summary>
        /// Serializes the schedule through SaveTo into a byte array, then creates and names the
        /// address-space object; the list changes only after that object exists.
        /// </summary>
        public ScheduleObject Add(string name, Schedule schedule)
        {
            MemoryStream ms = new MemoryStream();
            schedule.SaveTo(ms);
            byte[] me = ms.ToArray();
            IObjectBase scheduleObject = _logic.Add(_repositoryRoot, ObjectConsts.YearScheduleSour2);
            scheduleObject.Name = name;
            scheduleObject.Set<byte[]>(PropertyType.ScheduleYear, me);
            ScheduleObject tempSchedule = new ScheduleObject(scheduleObject);
            _sync.BeginWrite();
            try
            {
                _schedules.Add(tempSchedule);
            }
            finally { _sync.EndWrite(); }
            if (ScheduleAdded != null)
                EventArgExtensions.Raise(new TypedEventArgs<ScheduleObject>(tempSchedule), this, ref ScheduleAdded);
            return tempSchedule;
        }

        /// <summary>
        /// The schedule's source object is removed from the address space even if the schedule is
        /// not in the list.
        /// </summary>
        public IYearScheduleManager Remove(ScheduleObject schedule)
        {
            if (schedule == null)
                throw new ArgumentNullException(nameof(schedule));
            _sync.BeginWrite();

            try
            {
                _schedules.Remove(schedule);
                _logic.RemoveObject(schedule.SourceObject, true);
            }
            finally { _sync.EndWrite(); }
            if (ScheduleRemoved != null)
                EventArgExtensions.Raise(new TypedEventArgs<ScheduleObject>(schedule), this, ref ScheduleRemoved);
            return this;
        }

        /// <summary>
        /// Decodes the data with ScheduleConverter, then scans the list twice under the read lock:
        /// exact equality first, so an identical schedule wins with zero shifts, then equivalence
        /// with shifts. Returns null when nothing matches, and the shifts then hold whatever the
        /// last equivalence attempt left.
        /// </summary>
        public ScheduleObject FindByData(byte[] data, out TimeSpan offTimeShift, out TimeSpan onTimeShift)
        {
            Schedule inData = ScheduleConverter.ToSunriseModel(data);
            offTimeShift = TimeSpan.Zero;
            onTimeShift = TimeSpan.Zero;

            _sync.BeginRead();
            try
            {
                foreach (ScheduleObject sc in _schedules)
                {
                    if (inData.Equals(sc.Schedule))
                        return sc;
                }

                foreach (ScheduleObject scheduleObject in _schedules)
                {
                    if(IsEquivalent(inData, scheduleObject.Schedule, out offTimeShift, out onTimeShift))
                        return scheduleObject;
                }
            }
            finally
            {
                _sync.EndRead();
            }

            return null;
        }

        public async Task<ScheduleObjectWithOffset> FindByDataAsync(byte[] data)
        {
            // The byte array travels as the task's state object, and FindByDataInternal casts it
            // back; a failed search yields a null result.
            return await Task<ScheduleObjectWithOffset>.Factory.StartNew(FindByDataInternal, data);
        }

        /// <summary>
        /// Hands out a copy of the list taken under the read lock, so enumerating it while Add or
        /// Remove runs is safe.
        /// </summary>
        public IEnumerable<ScheduleObject> Schedules
        {
            get
            {
                _sync.BeginRead();
                try
                {
                    return _schedules.ToList();
                }
                finally { _sync.EndRead(); }
            }
        }

        public event EventHandler<TypedEventArgs<ScheduleObject>> ScheduleAdded;
        public event EventHandler<TypedEventArgs<ScheduleObject>> ScheduleRemoved;

        #endregion

        #region PrivateMethods

        private ScheduleObjectWithOffset FindByDataInternal(object rawData)
        {
            byte[] data = (byte[])rawData;
            ScheduleObject schedule = FindByData(data, out TimeSpan off, out TimeSpan on);
            if (schedule == null)
                return null;
            return new ScheduleObjectWithOffset(schedule, off, on);
        }

        /// <summary>
        /// Two schedules are equivalent when NightMode1, the record count and every record's Begin
        /// and End agree, and the switch times differ by one constant shift for off and one for on.
        /// Example: first-record off times of 06:30 and 06:00 give an off shift of +30 minutes,
        /// which is allowed because it is within 1 hour either way. A later right-hand off time of
        /// 07:00 then needs 07:30 on the left. With zero records the loop never runs, and the
        /// result is true with zero shifts.
        /// </summary>
        private bool IsEquivalent(Schedule left, Schedule right, out TimeSpan offTimeShift, out TimeSpan onTimeShift)
        {
            offTimeShift = TimeSpan.Zero;
            onTimeShift = TimeSpan.Zero;
            if (!left.NightMode1.Equals(right.NightMode1))
                return false;
            if(left.RecordsCount != right.RecordsCount)
                return false;

            for (int i = 0; i < left.RecordsCount; i++)
            {
                ScheduleRecord l = left[i];
                ScheduleRecord r = right[i];
                if(l.Begin != r.Begin || l.End != r.End)
                    return false;
                if (i == 0)
                {
                    offTimeShift = l.SwitchOffTime - r.SwitchOffTime;
                    onTimeShift = l.SwitchOnTime - r.SwitchOnTime;
                    if (offTimeShift.Duration().TotalHours <= 1 && onTimeShift.Duration().TotalHours <= 1)
                        continue;
                    return false;
                }
                if(l.SwitchOffTime != r.SwitchOffTime + offTimeShift || l.SwitchOnTime != r.SwitchOnTime + onTimeShift)
                    return false;
            }

            return true;
        }

        #endregion

        #region Fields

        private readonly IAddressSpace _space;
        private readonly List<ScheduleObject> _schedules;
        private readonly IRightLogic _logic;
        private readonly IObjectBase _repositoryRoot;
        private readonly SlimSync _sync;

        #endregion
    }
}
