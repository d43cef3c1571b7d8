/*
 * The device's automatic and manual display loops, each kept as raw bytes.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;

#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.DisplayConfigs
{
    public class DisplayConfig : BaseObject
    {
        public TypedParameter<byte[]> AutoDisplayLoop { get; }


        public TypedParameter<byte[]> ManualDisplayLoop { get; }
        
        /// <summary>
        /// Each loop is attribute 3 (capture objects) of its own class-7 object; the two objects'
        /// logical names end in 1 and 2.
        /// </summary>
        internal DisplayConfig(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            this.AutoDisplayLoop = AddParameter<byte[]>(device,properties["CID=7;LN=0.0.21.0.1.255;Att=3"]);
            this.ManualDisplayLoop = AddParameter<byte[]>(device, properties["CID=7;LN=0.0.21.0.2.255;Att=3"]);
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
