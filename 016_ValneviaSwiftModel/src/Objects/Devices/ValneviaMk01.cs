/*
 * Models a device that derives directly from Device rather than MeterDevice and supplies
 * MKInterfaces through the CreateInterfaces factory. After the base parameters it adds Uspd,
 * tunnel, network map and query-channel children. Its reading and writing lists get the Ethernet
 * and GSM interface entries on top of what the base class contributes.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Communication;
using Valnevia.Swift.Model.Objects.Devices.Events;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public class ValneviaMk01 : Device
    {
        /// <summary>
        /// Valid only while CreateInterfaces returns MKInterfaces; another type there makes this
        /// cast throw InvalidCastException.
        /// </summary>
        public new MKInterfaces Interfaces => (MKInterfaces) base.Interfaces;

        public Uspd.Uspd Uspd { get; private set; }

        public Tunnel Tunnel { get; private set; }

        public NetMaps NetMap { get; private set; }

        public QueryChannel QueryChannel { get; private set; }

        internal ValneviaMk01(IObjectBase device, IObjectBase agent)
            : base(device, agent)
        {
            FillParametersMap();
        }

        /// <summary>
        /// Each step adds into the same set, so an address contributed twice collapses to one
        /// entry; Interfaces is read here, so its cast must hold.
        /// </summary>
        internal override void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            base.TuneReadingList(parameters);

            Interfaces.Ethernet.TuneReadingList(parameters);
            Interfaces.GSM.TuneReadingList(parameters);
        }

        /// <summary>
        /// Mirrors TuneReadingList for the set of parameters to write.
        /// </summary>
        internal override void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            base.TuneWritingList(parameters);

            Interfaces.Ethernet.TuneWritingList(parameters);
            Interfaces.GSM.TuneWritingList(parameters);
        }

        protected override DeviceInterfaces CreateInterfaces(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new MKInterfaces(this, parameters);
        }

        protected override void AddParameters(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            // The four children are created after the base parameters, in this order, and each
            // factory receives the same parameters dictionary.
            base.AddParameters(parameters);

            Uspd = AddChild(CreateUspd(parameters));
            Tunnel = AddChild(CreateTunnel(parameters));
            NetMap = AddChild(CreateNetMap(parameters));
            QueryChannel = AddChild(CreateQueryChannel(parameters));
        }

        /// <summary>
        /// These overrides return the plain CommonParameters and EventLogs types, with no
        /// device-specific subclass.
        /// </summary>
        protected override CommonParameters CreateCommonParameters(IReadOnlyDictionary<string, IPropertyBase> properties
            )
        {
            return new CommonParameters(this, properties);
        }

        protected override EventLogs CreateEvents(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new EventLogs(this, properties);
        }

        private Uspd.Uspd CreateUspd(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new Uspd.Uspd(this, parameters);
        }

        private Tunnel CreateTunnel(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new Tunnel(this, parameters);
        }

        private NetMaps CreateNetMap(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new NetMaps(this, parameters);
        }

        private QueryChannel CreateQueryChannel(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new QueryChannel(this, parameters);
        }
    }
}
