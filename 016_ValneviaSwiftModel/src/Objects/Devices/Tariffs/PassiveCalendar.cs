/*
 * Binds a passive calendar to the device's properties: its activation date, name, three profile
 * arrays and the three profile CRCs. Calendar's members then read the profiles from these
 * parameters.
 */
using System;
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Tariffs
{
    /// <summary>
    /// Passive tariff.
    /// </summary>
    public class PassiveCalendar : Calendar
    {
        /// <summary>
        /// Every key below must exist in properties, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        internal PassiveCalendar(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            DateActivatePassiveTariff = this.AddParameter<DateTime>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=10"]);
            TariffName = this.AddParameter<string>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=6"]);
            // Each profile parameter comes from the calendar object, while its CRC is read from a
            // separate register object.
            SeasonProfile = this.AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=7"]);
            SeasonCrc = this.AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.203.255;Att=2"]);
            WeekProfile = this.AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=8"]);
            WeekCrc = this.AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.204.255;Att=2"]);
            DayProfile = this.AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=9"]);
            DayCrc = this.AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.205.255;Att=2"]);
        }

        /// <summary>
        /// Date of passive tariff activation.
        /// </summary>
        public TypedParameter<DateTime> DateActivatePassiveTariff { get; }
    }
}
