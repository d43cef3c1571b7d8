/*
 * Wraps a logical channel object, registering its settings as typed properties when the channel is
 * constructed. It also keeps an in-memory list of devices. Devices are added and removed through
 * internal calls, which update the list and then raise DeviceAdded or DeviceRemoved.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.Objects.Channels;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects
{
    public class Channel : BaseObject
    {
        private readonly List<Device> _devices;

        #region Свойства
        public IEnumerable<Device> Devices => _devices;

        public TypedProperty<bool> Enabled { get; private set; }

        public TypedProperty<bool> HaveConnection { get; private set; }

        public TypedProperty<bool> Debug { get; private set; }

        public TypedProperty<bool> DebugLowLevel { get; private set; }

        public TypedProperty<int> AnswerTimeout { get; private set; }

        public TypedProperty<int> RepeatCount { get; private set; }

        public TypedProperty<int> DeviceSwitchTimeout { get; private set; }

        public TypedProperty<ChannelEvent> EventCode { get; private set; }

        #endregion

        #region События
        public event EventHandler<DeviceEventArgs> DeviceAdded;

        public event EventHandler<DeviceEventArgs> DeviceRemoved;
        #endregion

        #region Конструктор

        /// <summary>
        /// Registers the properties in the constructor, so every typed property exists as soon as
        /// the channel does.
        /// </summary>
        internal Channel(IObjectBase logicalChannel)
            : base(logicalChannel)
        {
            _devices = new List<Device>();
            AddChannelProperties();
        }
        #endregion

        #region Методы

        /// <summary>
        /// Writes Enabled only when it is false, so an already active channel gets no redundant
        /// property write; Deactivate mirrors this.
        /// </summary>
        internal void Activate()
        {
            if (!Enabled.Value)
                Enabled.Value = true;
        }

        internal void Deactivate()
        {
            if (Enabled.Value)
                Enabled.Value = false;
        }

        internal void AddDevice(Device device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // No duplicate check is made: adding the same device twice stores it twice and raises
            // DeviceAdded each time.
            _devices.Add(device);

            if (DeviceAdded != null)
                EventArgExtensions.Raise(new DeviceEventArgs(this, device), this, ref DeviceAdded);
        }

        internal void RemoveDevice(Device device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // Raises DeviceRemoved whether or not the device was in the list, since the result of
            // Remove is not checked.
            _devices.Remove(device);

            if (DeviceRemoved != null)
                EventArgExtensions.Raise(new DeviceEventArgs(this, device), this, ref DeviceRemoved);
        }

        internal IObjectBase ChannelObject => SourceObject;

        protected override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Добавление свойств канала
        /// </summary>
        private void AddChannelProperties()
        {
            Enabled = AddProperty<bool>(SourceObject[PropertyType.Enable]);
            HaveConnection = AddProperty<bool>(SourceObject[PropertyType.HaveConnection]);
            AnswerTimeout = AddProperty<int>(SourceObject[PropertyType.AnswerTimeout]);
            RepeatCount = AddProperty<int>(SourceObject[PropertyType.RepeatCount]);
            Debug = AddProperty<bool>(SourceObject[PropertyType.Debug]);
            DebugLowLevel = AddProperty<bool>(SourceObject[PropertyType.DebugLowLevel]);
            EventCode = AddProperty<ChannelEvent>(SourceObject[PropertyType.LChannelEventCode]);

            // DeviceSwitchTimeout is read from the standard space child object rather than from
            // the channel object itself.
            var space = SourceObject.Child(ObjectConsts.StandardSpace);
            DeviceSwitchTimeout = AddProperty<int>(space[PropertyType.DeviceSwitchTimeout]); 
        }
        #endregion
    }
}
