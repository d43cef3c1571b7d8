/*
 * Channel subtype for TCP/IP links that binds port, IP address and connection mode as typed
 * properties. All three are bound from the logical channel's source object during construction.
 */
using Grid;
using Valnevia.Data;

namespace Valnevia.Swift.Model.Objects.Channels
{
    public class TcpIpChannel : Channel
    {
        public TypedProperty<int> Port { get; private set; }

        public TypedProperty<string> IpAddress { get; private set; }

        public TypedProperty<TcpMode> Mode { get; private set; }

        internal TcpIpChannel(IObjectBase logicalChannel)
            : base(logicalChannel)
        {
            AddChannelProperties();
        }

        private void AddChannelProperties()
        {
            this.Port = AddProperty<int>(this.SourceObject[PropertyType.PORT]);
            this.IpAddress = AddProperty<string>(this.SourceObject[PropertyType.IP]);
            // Mode is typed as the TcpMode enum rather than as a raw number.
            this.Mode = AddProperty<TcpMode>(this.SourceObject[PropertyType.Mode]);
        }
    }
}
