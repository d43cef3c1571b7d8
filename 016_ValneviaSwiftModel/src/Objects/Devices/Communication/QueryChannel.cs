/*
 * Communication query-channel settings: selection mode, main and reserve interfaces, and a switch
 * threshold. The two interfaces are kept complementary. When a change does not come from the
 * model, a change to one interface sets the other: the other becomes ZigBee if this one is Plc,
 * and Plc otherwise. A shared flag keeps the two handlers from triggering each other.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;

#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.Communication
{
    public class QueryChannel : BaseObject
    {
        /// <summary>
        /// Set for the duration of a cross-update. If that update raises Changed on the other
        /// parameter, this flag makes its handler return at once instead of writing back.
        /// </summary>
        bool _changing;
        internal QueryChannel(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
          : base(device.SourceObject)
        {
            this.ChannelSelection = AddParameter<ChannelSelectionMode>(device, properties["CID=1;LN=0.0.128.9.0.255;Att=3"]);
            this.MainInterface = AddParameter<Interface>(device, properties["CID=1;LN=0.0.128.9.0.255;Att=4"]);
            // Both handlers are attached right after their parameter is created, so every later
            // change goes through them.
            this.MainInterface.Changed += OnMainInterfaceChanged;
            this.ReserveInterface = AddParameter<Interface>(device, properties["CID=1;LN=0.0.128.9.0.255;Att=5"]);
            this.ReserveInterface.Changed += OnReserveInterfaceChanged;
            this.ChannelSwitchThreshold = AddParameter<int>(device, properties["CID=1;LN=0.0.128.9.0.255;Att=6"]);
        }

        public TypedParameter<ChannelSelectionMode> ChannelSelection{ get;}

        public TypedParameter<Interface> MainInterface { get; }

        public TypedParameter<Interface> ReserveInterface { get; }

        public TypedParameter<int> ChannelSwitchThreshold { get; }

        /// <summary>
        /// Model-originated changes are ignored; only outside edits cause the main interface to be
        /// rewritten.
        /// </summary>
        private void OnReserveInterfaceChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.ChangedByModel || _changing)
                return;

            _changing = true;
            try
            {
                // For example, Reserve = Plc makes Main = ZigBee, while any other reserve value
                // makes Main = Plc.
                if (ReserveInterface.Value == Interface.Plc)
                    MainInterface.Value = Interface.ZigBee;
                else
                    MainInterface.Value = Interface.Plc;
            }
            finally
            {
                // The flag is cleared in finally, so a throwing setter does not leave later edits
                // blocked.
                _changing = false;
            }
        }

        private void OnMainInterfaceChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.ChangedByModel || _changing)
                return;

            _changing = true;
            try
            {
                // For example, Main = Plc makes Reserve = ZigBee, while any other main value makes
                // Reserve = Plc.
                if(MainInterface.Value == Interface.Plc)
                    ReserveInterface.Value = Interface.ZigBee;
                else
                    ReserveInterface.Value = Interface.Plc;
            }
            finally
            {
                _changing = false;
            }
        }
    }
}
#pragma warning restore 1030
#pragma warning restore 1570
