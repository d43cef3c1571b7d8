/*
 * Holds a device's relay modules: one required master relay plus any number of additional relays
 * added later, each registered as a child object. AllRelays yields the master first, then the
 * additional relays in insertion order.
 */
using System.Collections.Generic;
using System.Linq;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    ///     Модули с реле.
    /// </summary>
    public class Relays : BaseObject
    {
        private readonly RelayModule _masterRelay;
        private readonly List<RelayModule> _relays;
        private readonly Device _device;
        internal Relays(Device device, RelayModule masterRelay)
            : base(device.SourceObject)
        {
            if (masterRelay == null)
                throw new System.ArgumentNullException("masterRelay");

            _masterRelay = AddChild(masterRelay);
            _relays = new List<RelayModule>();
            _device = device;
        }

        /// <summary>
        ///     Основной модуль с реле.
        /// </summary>
        public RelayModule MasterRelay 
            { get { return _masterRelay; } }

        /// <summary>
        /// Takes the relay count from the device info found by serial number. When that info is
        /// default, it falls back to counting AllRelays, i.e. one plus the additional relays; a
        /// master with two added relays gives 3.
        /// </summary>
        public int RealRelayCount
        {
            get
            {
                DeviceCodeInfo info = VELRENIA.Model.HopeToDevice.GetDeviceInfo(_device.Common.SerialNumber.Value);
                return info.IsDefault() ? AllRelays.Count() : info.RelayCount;
            }
        }

        /// <summary>
        ///     Дополнительные модули с реле.
        /// </summary>
        public IReadOnlyList<RelayModule> AdditionalRelays
            { get { return _relays; } }

        /// <summary>
        ///     Все модули с реле.
        /// </summary>
        public IEnumerable<RelayModule> AllRelays
        {
            get
            {
                yield return MasterRelay;

                foreach(var relay in AdditionalRelays)
                    yield return relay;
            }
        }

        /// <summary>
        /// Rejects null, registers the relay as a child and returns this, so calls can be chained.
        /// </summary>
        internal Relays AddRelay(RelayModule relay)
        {
            if (relay == null)
                throw new System.ArgumentNullException("relay");

            _relays.Add(AddChild(relay));
            return this;
        }
    }
}
