using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.State
{
    /// <summary>
    /// Object describes meter state.
    /// </summary>
    public class MeterState : BaseObject
    {
        internal MeterState(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.DeviceObject)
        {
            // All four keys must exist in the dictionary; a missing one stops construction of the
            // whole object.
            WorkingTime = AddParameter<uint>(device, properties["CID=1;LN=0.0.96.8.0.255;Att=2"]);
            SecondsAfterEnergyReset = AddParameter<uint>(device, properties["CID=1;LN=0.0.96.8.129.255;Att=2"]);
            // The two registers are exposed as raw signed integers, with no bit decoding done
            // here.
            StatusRegister = AddParameter<int>(device, properties["CID=1;LN=1.0.96.243.0.255;Att=2"]);
            HardwareFailuresRegister = AddParameter<int>(device, properties["CID=1;LN=1.0.96.244.0.255;Att=2"]);
        }
        
        /// <summary>
        /// Total time of device working.
        /// </summary>
        public TypedParameter<uint> WorkingTime { get; }

        /// <summary>
        /// Time passed from last energy reset.
        /// </summary>
        public TypedParameter<uint> SecondsAfterEnergyReset { get; }

        /// <summary>
        /// Status register.
        /// </summary>
        public TypedParameter<int> StatusRegister { get; }

        /// <summary>
        /// Hardware failures register.
        /// </summary>
        public TypedParameter<int> HardwareFailuresRegister { get; }
    }
}
