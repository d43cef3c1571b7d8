/*
 * Builds a calendar object for a device by registering seven typed parameters, each looked up in a
 * property dictionary by a string key, with the base calendar bound to the device's DeviceObject
 * while each parameter is added against the device itself.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Tariffs
{
    public class ActiveCalendar : Calendar
    {
        /// <summary>
        /// Every key must be present, because the dictionary indexer throws KeyNotFoundException
        /// for a missing one and construction stops before the later parameters are added.
        /// </summary>
        internal ActiveCalendar(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            TariffName = AddParameter<string>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=2"]);
            SeasonProfile = AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=3"]);
            SeasonCrc = AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.200.255;Att=2"]);
            WeekProfile = AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=4"]);
            WeekCrc = AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.201.255;Att=2"]);
            DayProfile = AddParameter<byte[]>(device, properties["CID=20;LN=0.0.13.0.0.255;Att=5"]);
            DayCrc = AddParameter<uint>(device, properties["CID=1;LN=1.0.0.128.202.255;Att=2"]);
        }
    }
}
