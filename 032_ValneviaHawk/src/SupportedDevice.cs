using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет информацию о поддерживаемом символьном имени прибора
    /// и возможных протоколах для этого символьного имени
    /// </summary>
    public sealed record SupportedDevice
    {
        /// <summary>
        /// Создаёт новый объект <see cref="SupportedDevice"/> по-умолчанию
        /// </summary>
        public SupportedDevice(DeviceType Type, ProtocolType[] SupportedProtocols)
        {
            this.Type = Type;
            // The array is kept as passed; an empty array is accepted, and later changes by the
            // caller show here.
            this.SupportedProtocols = SupportedProtocols;
        }

        public DeviceType Type { get; init; }

        /// <summary>
        /// Record equality compares this array by reference, not by contents.
        /// </summary>
        public ProtocolType[] SupportedProtocols { get; init; }

        public void Deconstruct(out DeviceType Type, out ProtocolType[] SupportedProtocols)
        {
            Type = this.Type;
            SupportedProtocols = this.SupportedProtocols;
        }
    }
}
