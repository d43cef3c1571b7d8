/*
 * Channel subtype that binds two settings from the logical channel's source object as typed
 * properties: async mode and serial port number.
 */
using Grid;
using Valnevia.Data;

namespace Valnevia.Swift.Model.Objects.Channels
{
    public class Mb02Channel : Channel
    {
        /// <summary>
        /// Binding runs inside the constructor, so both properties are set before any caller sees
        /// the object.
        /// </summary>
        internal Mb02Channel(IObjectBase logicalChannel)
            : base(logicalChannel)
        {
            AddChannelProperties();
        }

        public TypedProperty<bool> AsyncMode { get; private set; }

        public TypedProperty<int> SerialPortNumber { get; private set; }

        /// <summary>
        /// Both values come from the same SourceObject, keyed by PropertyType.
        /// </summary>
        private void AddChannelProperties()
        {
            this.AsyncMode = AddProperty<bool>(this.SourceObject[PropertyType.AsyncMode]);
            this.SerialPortNumber = AddProperty<int>(this.SourceObject[PropertyType.PortNumber]);
        }
    }
}
