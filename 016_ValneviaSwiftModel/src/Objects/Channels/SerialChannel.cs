/*
 * Channel subtype for serial links that binds line, modem and RS-485 settings as typed properties.
 * Each property is bound once, in the constructor. Most values are read from the channel's own
 * source object. The modem initialization string is read from a child object instead.
 */
using Grid;
using Valnevia.Data;

namespace Valnevia.Swift.Model.Objects.Channels
{
    public class SerialChannel : Channel
    {
        public TypedProperty<bool> AsyncMode { get; private set; }

        public TypedProperty<bool> DtrControl { get; private set; }

        public TypedProperty<int> BaudRate { get; private set; }

        public TypedProperty<string> PhoneNumber { get; private set; }

        public TypedProperty<bool> Modem { get; private set; }

        public TypedProperty<string> InitializationString { get; private set; }

        public TypedProperty<int> SerialPortNumber { get; private set; }

        public TypedProperty<bool> IsRS485 { get; private set; }

        public TypedProperty<int> DisconnectTimeout { get; private set; }
        public TypedProperty<bool> ModemDebug  { get; private set; }

        /// <summary>
        /// The base constructor runs first, and binding happens afterwards, so every property is
        /// set once construction returns.
        /// </summary>
        internal SerialChannel(IObjectBase logicalChannel)
            : base(logicalChannel)
        {
            AddChannelProperties();
        }

        private void AddChannelProperties()
        {
            this.AsyncMode = AddProperty<bool>(this.SourceObject[PropertyType.AsyncMode]);
            // The serial port number is read from the PortNumber property, the same key
            // Mb02Channel uses.
            this.SerialPortNumber = AddProperty<int>(this.SourceObject[PropertyType.PortNumber]);

            this.DtrControl = AddProperty<bool>(this.SourceObject[PropertyType.DTRControl]);
            this.BaudRate = AddProperty<int>(this.SourceObject[PropertyType.BaudRate]);
            this.PhoneNumber = AddProperty<string>(this.SourceObject[PropertyType.PhoneNumber]);
            this.Modem = AddProperty<bool>(this.SourceObject[PropertyType.ModemFlag]);

            this.DisconnectTimeout = AddProperty<int>(this.SourceObject[PropertyType.DisconnectTimeout]);
            this.IsRS485 = AddProperty<bool>(this.SourceObject[PropertyType.RS485]);

            // The init string lives on the ModemChannel child object, not on the channel itself.
            // Binding therefore depends on that child being present.
            var modemChannel = this.SourceObject.ChildOfType(ObjectConsts.ModemChannel);
            this.InitializationString = AddProperty<string>(modemChannel[PropertyType.InitString]);

            // Debug is read from the channel's own source object, not from the modem child.
            this.ModemDebug = AddProperty<bool>(this.SourceObject[PropertyType.Debug]);
        }
    }
}
