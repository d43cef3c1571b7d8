/*
 * Models a device clock whose date-time attribute arrives as raw bytes. Each change of that byte
 * parameter is parsed into the typed DeviceTime, and the gap between the device clock and the
 * host's read timestamp is stored as Difference. CalculateCurrentDeviceTime uses that gap to
 * project the device time forward without a new read. The read and write lists are adjusted around
 * the base class's FakeParameters so those entries are never requested directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Grid;
using VELRENIA.Model.DLMS;
using NLog;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Clock
{
    public class Clock : BaseObject
    {
        private readonly TypedParameter<Byte[]> _data;
        private readonly OctetDateTime _clock;
        /// <summary>
        /// Device time as last decoded, keeping the device's own offset; CalculateCurrentDeviceTime
        /// builds on it.
        /// </summary>
        private DateTimeOffset _readedDeviceTime;
        /// <summary>
        /// Host timestamp of that read, relabelled as UTC.
        /// </summary>
        private DateTime _readedDeviceTimestamp;

        /// <summary>
        /// Returns the last read device time plus the time elapsed since then, keeping the read
        /// value's offset. Example: read 12:00+03:00 (09:00 UTC) with host stamp 09:00:05 gives
        /// Difference -5 s; at UtcNow 09:10:05 the projected time is 09:10:00 UTC, 10 minutes after
        /// the read, so the result is 12:10+03:00.
        /// </summary>
        public DateTimeOffset CalculateCurrentDeviceTime()
        {
            var currentDeviceTime = DateTime.UtcNow + Difference;
            return _readedDeviceTime.Add(currentDeviceTime - _readedDeviceTime.ToUniversalTime());
        }

        public TypedParameter<Int32> TimeZone { get; private set; }
        public TypedParameter<Boolean> DstEnabled { get; private set; }
        public TypedParameter<DateTime> DeviceTime { get; }
        public TimeSpan Difference { get; private set; }
        public Boolean IsWinter { get; private set; }

        internal Clock(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            // Raw octet-string clock value; every change reparses it.
            _data = AddParameter<Byte[]>(device, properties["CID=8;LN=0.0.1.0.0.255;Att=2"]);
            _data.Changed += DataChanged;

            TimeZone = AddParameter<Int32>(device, properties["CID=8;LN=0.0.1.0.0.255;Att=3"]);
            _clock = new OctetDateTime();
            DstEnabled = AddParameter<Boolean>(device, properties["CID=8;LN=0.0.1.0.0.255;Att=8"]);

            DeviceTime = AddParameter<DateTime>(device, properties["CID=0;LN=0.0.1.0.0.255;Att=10"]);

            // Decodes whatever value the parameter already holds, so DeviceTime is filled before
            // any Changed event fires.
            Parse();
        }

        /// <summary>
        /// If any fake parameter is requested, all of them are dropped and the raw clock attribute
        /// is read in their place. A set without fake parameters is left unchanged.
        /// </summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            if (!FakeParameters.Any(p => parameters.Contains(p.Address)))
                return;

            foreach (var parameter in FakeParameters)
                parameters.Remove(parameter.Address);

            parameters.Add(_data.Address);
        }

        /// <summary>
        /// Fake parameters are always removed from writes, and nothing is added back.
        /// </summary>
        internal void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            foreach (var parameter in FakeParameters)
                parameters.Remove(parameter.Address);
        }

        private void DataChanged(Object sender, ParameterChangedEventArgs e)
        {
            Parse();
        }

        private void Parse()
        {
            try
            {
                // The bytes are decoded before the bad-value check, and any exception from either
                // step goes to the catch block and is logged.
                _clock.Deserialize(_data.Value, 0);
                if (_data.IsBadValue)
                {
                    // On a bad read, the error is passed on to DeviceTime, and Difference,
                    // IsWinter and the stored read values keep their previous contents.
                    DeviceTime.SetError(_data.ErrorCode, _data.ErrorMessage);
                    return;
                }

                _readedDeviceTime = _clock.AsDateTimeOffset;
                var readTimestamp = _data.SourceProperty.Timestamp;
                // Keeps the ticks as they are and only marks the kind as UTC, with no conversion.
                _readedDeviceTimestamp = new DateTime(readTimestamp.Ticks, DateTimeKind.Utc);
                // A positive Difference means the device clock is ahead of the host.
                Difference = _readedDeviceTime.ToUniversalTime() - _readedDeviceTimestamp;
                // DeviceTime gets the device's local wall-clock time without its offset, stamped
                // with the host read time.
                DeviceTime.SetValue(_readedDeviceTime.DateTime, _readedDeviceTimestamp, Quality.Good);
                IsWinter = _clock.Winter;
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Error(e);
            }
        }
    }
}
