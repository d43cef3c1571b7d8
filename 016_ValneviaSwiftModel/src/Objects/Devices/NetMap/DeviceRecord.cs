/*
 * Immutable entry of a network map: a node's id, its parent id, its address, its serial number and
 * its connection quality. The id 65535 marks a node as gone.
 */
namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
    public class DeviceRecord
    {
        public const int GoneId = 65535;

        public DeviceRecord(int id, int parentId, int address, string serialNumber, ConnectQuality quality)
        {
            Id = id;
            ParentId = parentId;
            Address = address;
            SerialNumber = serialNumber;

            // The quality argument is ignored for the gone id. For example, id 65535 passed with
            // Good is stored as Gone.
            if (id == GoneId)
                ConnectQuality = ConnectQuality.Gone;
            else
                ConnectQuality = quality;
        }
        
        public int Id { get; }
        public int ParentId { get; }
        public int Address { get; }
        public string SerialNumber { get; }
        public ConnectQuality ConnectQuality { get; }
    }
}
