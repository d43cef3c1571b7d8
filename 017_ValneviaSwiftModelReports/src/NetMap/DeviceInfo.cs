/*
 * A settable row of the network-map report; ConnectQualityString is the ToLocString text that the
 * report's conditional-format formulas compare against.
 */
using Valnevia.Swift.Model.Objects.Devices.NetMap;


namespace Valnevia.Swift.Model.Reports.NetMap
{
    class DeviceInfo
    {
        public string Communicator { get; set; }

        public string TypeName { get; set; }

        public string SerialNumber { get; set; }

        public int Address { get; set; }

        public ConnectQuality ConnectQuality { get; set; }

        public string ConnectQualityString => ConnectQuality.ToLocString();
    }
}
