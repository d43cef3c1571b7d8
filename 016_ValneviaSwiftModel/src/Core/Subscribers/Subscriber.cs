/*
 * Holds one subscriber's address, serial numbers and optional network settings as read-only
 * values; only code inside the assembly can create one, through the internal constructor.
 */
namespace Valnevia.Swift.Model.Core.Subscribers
{
    public class Subscriber
    {
        /// <summary>
        /// zigBeeKey comes before zigBeeChannel in the argument list, while the properties list the
        /// channel first, so positional callers must keep that order. The nullable keys and channel
        /// are stored exactly as given.
        /// </summary>
        internal Subscriber(string name, string settlement, string street,
                            string house, string flat, string meterSerialNumber,
                            string uspdSerialNumber, int? plcKey, int? zigBeeKey, int? zigBeeChannel)
        {
            Name = name;
            Settlement = settlement;
            Street = street;
            House = house;
            Flat = flat;
            MeterSerialNumber = meterSerialNumber;
            UspdSerialNumber = uspdSerialNumber;
            PlcKey = plcKey;
            ZigBeeKey = zigBeeKey;
            ZigBeeChannel = zigBeeChannel;
        }

        public string Name { get; }

        public string Settlement { get; }

        public string Street { get; }

        public string House { get; }

        public string Flat { get; }

        public string MeterSerialNumber { get; }

        public string UspdSerialNumber { get; }

        public int? PlcKey { get; }

        public int? ZigBeeChannel { get; }

        public int? ZigBeeKey { get; }
    }
}
