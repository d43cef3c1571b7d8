using Grid;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    ///     Модуль с реле.
    /// </summary>
    public class RelayModule : BaseObject
    {
        /// <summary>
        ///     Состояние реле "Да".
        /// </summary>
        public readonly TypedParameter<bool> IsConnected;

        /// <summary>
        ///     Состояние реле.
        /// </summary>
        public readonly TypedParameter<RelayObjectState> ObjectState;

        /// <summary>
        ///     Режим контроля реле.
        /// </summary>
        public readonly TypedParameter<RelayMode> Mode;


        /// <summary>
        ///     Конструктор модуля с реле.
        /// </summary>
        /// <param name="device">Прибор учета.</param>
        /// <param name="isConnected">Состояние реле "Да".</param>
        /// <param name="objectState">Состояние реле.</param>
        /// <param name="mode">Режим контроля реле.</param>
        public RelayModule(MeterDevice device, IPropertyBase isConnected, IPropertyBase objectState,
            IPropertyBase mode)
            : base(isConnected.Owner)
        {
            // The base call dereferences isConnected, so it must not be null. Its owner becomes
            // this module's source object.
            Device = device;
            IsConnected = AddParameter<bool>(device, isConnected);
            ObjectState = AddParameter<RelayObjectState>(device, objectState);
            Mode = AddParameter<RelayMode>(device, mode);
        }

        /// <summary>
        ///     Прибор учета.
        /// </summary>
        public MeterDevice Device { get; }
    }
}
