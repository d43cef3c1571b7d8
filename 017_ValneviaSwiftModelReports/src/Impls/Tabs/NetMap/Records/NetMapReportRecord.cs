/*
 * Read-only row of a network-map sheet, built from a DeviceRecord plus values the exporter
 * computes. The quality enum is turned into its description text once, at construction.
 */
using Valnevia.Swift.Model.Objects.Devices.NetMap;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Records
{
    internal class NetMapReportRecord
    {
        /// <summary>
        /// The connectedDevices argument is stored as ParentAddress; ExtractInfo passes the
        /// parent's address there, or -1.
        /// </summary>
        public NetMapReportRecord(string ownerSerialNumber, string typeName, DeviceRecord device, int connectedDevices, int level)
        {
            Communicator = ownerSerialNumber;
            TypeName = typeName;
            SerialNumber = device.SerialNumber;
            DeviceAddress = device.Address;
            ConnectQuality = device.ConnectQuality.GetDescription();
            ParentAddress = connectedDevices;
            RetranslationLevel = level;
        }

        public string Communicator { get; }

        public string TypeName { get; }

        public string SerialNumber { get; }

        public int DeviceAddress { get; }

        public string ConnectQuality { get; }

        public int ParentAddress { get; }

        public int RetranslationLevel { get; }
    }
}
