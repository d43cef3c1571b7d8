/*
 * Maps seven integer settings of one serial port object, attributes 2 to 8 of the same logical
 * name, to separate parameters. None of them has a Changed handler or a packed counterpart, so
 * each is read and written on its own.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class RS485 : BaseObject
    {
        #region Properties

        public TypedParameter<int> CommSpeed { get; }

        public TypedParameter<int> MaxInfoFieldLengthReceive { get; }

        public TypedParameter<int> MaxInfoFieldLengthTransmit { get; private set; }

        public TypedParameter<int> WindowSizeTransmit { get; private set; }

        public TypedParameter<int> WindowSizeReceive { get; private set; }

        public TypedParameter<int> InterOctetTimeOut { get; private set; }

        public TypedParameter<int> InactivityTimeOut { get; private set; }

        #endregion

        /// <summary>
        /// RS485MK derives from this class, so these seven parameters are created before its Config
        /// parameter.
        /// </summary>
        internal RS485(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            // The dictionary indexer throws on a missing key, so the map must hold all seven
            // attributes.
            CommSpeed = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=2"]); // Сommunication speed
            MaxInfoFieldLengthReceive = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=6"]); // Max info field length receive
            MaxInfoFieldLengthTransmit = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=5"]); // Max info field length transmit
            WindowSizeTransmit = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=3"]); // Window size transmit
            WindowSizeReceive = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=4"]); // Window size receive
            InterOctetTimeOut = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=7"]); // Inter octet timeout
            InactivityTimeOut = AddParameter<int>(device, properties["CID=23;LN=0.0.22.0.1.255;Att=8"]); // Inactivity timeout
        }
    }
}
