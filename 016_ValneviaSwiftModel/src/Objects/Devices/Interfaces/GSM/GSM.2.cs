/*
 * Builds a device's GSM interface object from a dictionary of properties. Six interface-wide
 * parameters are bound to fixed keys, and four clients, a server and two SIMs are created from the
 * same dictionary and attached as children. The child modules are also kept in a fixed read-only
 * list, so the reading and writing tuning calls can be passed to each one in turn. The interface
 * IP address is read as a raw unsigned integer and exposed as a dotted string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Grid;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Clients;
using Client = Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Clients.Client;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Sim;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM
{
    public class GSM : BaseObject
    {
        /// <summary>
        /// Fixed order: Client1 to Client4, Server, Sim1, Sim2. The list is built once in the
        /// constructor.
        /// </summary>
        private readonly IReadOnlyCollection<Base> _modules;

        internal GSM(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Enabled = AddParameter<bool>(device, properties["CID=1;LN=0.0.128.5.0.255;Att=2"]);
            // The raw value is a uint, and DecodeIpAddress turns it into the dotted string that
            // IPAddress exposes.
            IPAddress = AddParameter<uint, string>(device, properties["CID=1;LN=0.0.128.5.11.255;Att=2"], DecodeIpAddress);
            UpdateUrl = AddParameter<string>(device, properties["CID=1;LN=0.0.128.5.12.255;Att=2"]);
            IdleRestartTimeout = AddParameter<int>(device, properties["CID=1;LN=0.0.128.5.8.255;Att=2"]);
            SignalStatusData = AddParameter<int>(device, properties["CID=1;LN=0.0.128.5.10.255;Att=2"]);
            SoftwareVersion = AddParameter<string>(device, properties["CID=1;LN=0.0.128.5.9.255;Att=2"]);

            // Each module is created, exposed through its property and added as a child. Every
            // module receives the whole dictionary and looks up its own keys.
            var client1 = new Client1(device, properties);
            Client bb = client1;
            Client1 = client1;
            AddChild(bb);

            var client2 = new Client2(device, properties);
            bb = client2;
            Client2 = client2;
            AddChild(bb);

            var client3 = new Client3(device, properties);
            bb = client3;
            Client3 = client3;
            AddChild(bb);

            var client4 = new Client4(device, properties);
            bb = client4;
            Client4 = client4;
            AddChild(bb);

            AddChild(Server = new Server(device, properties));

            var sim1 = new SIM1(device, properties);
            SIM s =  sim1;
            Sim1 = sim1;
            AddChild(s);

            var sim2 = new SIM2(device, properties);
            s = sim2;
            Sim2 = sim2;
            AddChild(s);

            // Built from the properties set just above, so it has to come after all seven
            // assignments.
            _modules = new ReadOnlyCollection<Base>(new Base[]
            {
                Client1,
                Client2,
                Client3,
                Client4,
                Server,
                Sim1,
                Sim2
            });
        }

        public Server Server { get; }

        public Client Client1 { get; }

        public Client Client2 { get; }

        public Client Client3 { get; }

        public Client Client4 { get; }

        public SIM Sim1 { get; }

        public SIM Sim2 { get; }

        public TypedParameter<bool> Enabled { get; }

        public EncodedParameter<uint, string> IPAddress { get; }

        public TypedParameter<string> UpdateUrl { get; }

        public TypedParameter<int> IdleRestartTimeout { get; }

        public TypedParameter<int> SignalStatusData { get; }

        public TypedParameter<string> SoftwareVersion { get; }

        #region BaseObject

        /// <summary>
        /// Each module swaps requests for its typed fields for its own encoded address. The six
        /// interface-level parameters are not handled here.
        /// </summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            foreach (var module in _modules)
            {
                module.TuneReadingList(parameters);
            }
        }

        internal void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            foreach (var module in _modules)
            {
                module.TuneWritingList(parameters);
            }
        }

        #endregion

        #region private

        private string DecodeIpAddress(uint encodedValue) => $"{(encodedValue & 0xFF000000) >> 24}." +
                                                             $"{(encodedValue & 0x00FF0000) >> 16}." +
                                                             $"{(encodedValue & 0x0000FF00) >> 8}." +
                                                             $"{(encodedValue & 0x000000FF)}";

        #endregion
    }
}
