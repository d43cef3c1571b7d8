/*
 * Models a metering device as a BaseObject built on an agent object. A separate device object
 * supplies the DLMS properties from which the child groups are created: common parameters, clock,
 * authorization, event logs and interfaces. Construction registers the agent's settings as typed
 * properties, builds a dictionary of DLMS properties keyed by their spec string and passes it to
 * the virtual AddParameters. It then subscribes to Polling and ConnectionOnline. AddCommand,
 * RemoveCommand and polling changes update a lock-guarded command list and the
 * PolledInCurrentSession flag, and each of them raises StateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using VELRENIA.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Core.Commands;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Clock;
using Valnevia.Swift.Model.Objects.Devices.Events;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;
using VELRENIA.Utils;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects
{
    public abstract class Device : BaseObject
    {
        public const int AnyAddress = 16383;

        private readonly IObjectBase _device;
        /// <summary>
        /// Filled only by FillParametersMap; until a subclass calls it, Get by address returns null
        /// for every address.
        /// </summary>
        private readonly Dictionary<ParameterAddress, Parameter> _parametersMap;

        private readonly List<SwiftCommand> _deviceCommands;

        #region Свойства

        public Parameter Get(ParameterAddress address)
        {
            Parameter parameter = null;
            // TryGetValue leaves parameter null for an unknown address, so a miss returns null
            // instead of throwing.
            _parametersMap.TryGetValue(address, out parameter);

            return parameter;
        }

        public Parameter Get(string address)
        {
            // Parses the string into a ParameterAddress first, then looks it up in the map.
            return Get(ParameterFactory.Create(address));
        }

        /// <summary>
        /// Takes the last space-separated word of the definition name, so "A B C" gives "C"; a name
        /// with no spaces is returned whole.
        /// </summary>
        public string ShortTypeName => Definition.Name.Split(' ').Last();

        public override string Name
        {
            get
            {
                // A name equal to the generated default is reported as empty. For example, a
                // default instance name X with Number 7 gives "X №007", which returns an empty
                // string.
                var name = base.Name;
                // если имя константы - то возвращаем пустую строку
                if (name == $"{Definition.DefaultInstanceName} №{Number:D3}")
                    return string.Empty;

                return name;
            }

            set
            {
                base.Name = value;
            }
        }

        #endregion

        #region События

        public event EventHandler<TypedEventArgs<Device>> StateChanged;

        #endregion

        #region Свойства
        public Channel Channel { get; private set; }

        public IObjectDefinition DeviceDefinition
        {
            get
            {
                var device = SourceObject.GetDevice();
                return device.Definition;
            }
        }
        public TypedProperty<int> Address { get; private set; }

        public TypedProperty<int> DataFieldSize { get; private set; }

        public TypedProperty<bool> Enabled { get; private set; }

        public TypedProperty<string> Password { get; private set; }

        public TypedProperty<DeviceAccessLevel> AccessLevel { get; private set; }

        public TypedProperty<bool> ConnectionOnline { get; private set; }

        public TypedProperty<bool> Polling { get; private set; }

        public TypedProperty<string> SerialNumber { get; private set; }

        public bool PolledInCurrentSession
        {
            get; private set;
        }

        public bool HasCommands => _deviceCommands.Any();

        public TypedProperty<bool> Debug { get; private set; }

        public CommonParameters Common { get; private set; }

        public Authorization Authorization { get; private set; }

        public TypedProperty<string> Description { get; private set; }

        public Clock Clock { get; private set; }

        public EventLogs Events { get; private set; }

        public DeviceInterfaces Interfaces { get; private set; }
        #endregion

        #region Свойства
        public bool IsPhaseAccount { get; }
        #endregion

        #region Конструктор

        /// <summary> Конструктор </summary>
        /// <param name="device">ОО прибора</param>
        /// <param name="agent">ОО счетчика</param>
        internal Device(IObjectBase device, IObjectBase agent)
            : base(agent)
        {
            // base(agent) makes the agent the SourceObject, so Name, Number and the properties
            // come from the agent. _device supplies only the DLMS properties and tags.
            _device = device ?? throw new ArgumentNullException("device");
            _parametersMap = new Dictionary<ParameterAddress, Parameter>();

            _deviceCommands = new List<SwiftCommand>();

            IsPhaseAccount = device.CheckTag(TagID.PhaseAccount);

            // Properties must exist before the Polling and ConnectionOnline subscriptions below.
            // AddParameters is virtual and runs here, before any derived constructor body, so an
            // override cannot rely on fields that a subclass sets in its own constructor.
            AddProperties();

            var parameters = GetAllParameters();
            AddParameters(parameters);

            Polling.Changed += OnPollingChanged;
            ConnectionOnline.Changed += OnConnectionOnlineChanged;
        }

        #endregion

        #region Методы

        internal void Activate()
        {
            Enabled.Value = true;
        }

        internal void Deactivate()
        {
            Enabled.Value = false;
        }

        internal void SetChannel(Channel channel)
        {
            Channel = channel ?? throw new ArgumentNullException("channel");
        }

        internal void AddCommand(SwiftCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            lock (_deviceCommands)
            {
                _deviceCommands.Add(command);

                // Only the first command added to an empty list clears PolledInCurrentSession.
                if (_deviceCommands.Count == 1 && PolledInCurrentSession)
                    PolledInCurrentSession = false;
            }

            RaiseStateChanged();
        }

        internal void RemoveCommand(SwiftCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            lock (_deviceCommands)
            {
                _deviceCommands.Remove(command);

                // Clears the polled flag when the last command is removed. CommandRemoved and
                // StateChanged are raised outside the lock.
                if (_deviceCommands.Count == 0 && PolledInCurrentSession)
                    PolledInCurrentSession = false;
            }

            if (CommandRemoved != null)
                EventArgExtensions.Raise(new TypedEventArgs<SwiftCommand>(command), this, ref CommandRemoved);
            RaiseStateChanged();
        }

        /// <summary>
        /// Passes the same set instance to the PLC interface, the ZigBee interface and the clock,
        /// in that order.
        /// </summary>
        internal virtual void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            Interfaces.Plc.TuneReadingList(parameters);
            Interfaces.ZigBee.TuneReadingList(parameters);
            Clock.TuneReadingList(parameters);
        }

        internal virtual void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            Interfaces.Plc.TuneWritingList(parameters);
            // The ZigBee part uses its writing list adjustment here.
            Interfaces.ZigBee.TuneWritingList(parameters);
            Clock.TuneWritingList(parameters);
        }

        internal IObjectBase DeviceObject => _device;

        internal IObjectBase Agent => SourceObject;

        internal IEnumerable<SwiftCommand> Commands => _deviceCommands;

        internal event EventHandler<TypedEventArgs<SwiftCommand>> CommandRemoved;

        private Authorization CreateAuthorizationParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new Authorization(this, properties);
        }

        private Clock CreateClock(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new Clock(this, properties);
        }

        /// <summary>
        /// Indexes every own and nested parameter by address. A later parameter with the same
        /// address overwrites an earlier one instead of throwing.
        /// </summary>
        protected void FillParametersMap()
        {
            foreach (var param in AllParameters)
            {
                _parametersMap[param.Address] = param;
            }
        }

        protected abstract CommonParameters CreateCommonParameters(IReadOnlyDictionary<string, IPropertyBase> properties);

        /// <summary>
        /// Creates each group from the same dictionary and attaches it with AddChild, so its errors
        /// and user values roll up to the device.
        /// </summary>
        protected virtual void AddParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            Common = AddChild(CreateCommonParameters(properties));
            Clock = AddChild(CreateClock(properties));
            Authorization = AddChild(CreateAuthorizationParameters(properties));
            Events = AddChild(CreateEvents(properties));
            Interfaces = AddChild(CreateInterfaces(properties));
        }

        protected abstract EventLogs CreateEvents(IReadOnlyDictionary<string, IPropertyBase> properties);

        protected virtual DeviceInterfaces CreateInterfaces(IReadOnlyDictionary<string, IPropertyBase> parameters)
        {
            return new DeviceInterfaces(this, parameters);
        }

        /// <summary>
        /// Установка свойств прибора
        /// </summary>
        private void AddProperties()
        {
            Address = AddProperty<int>(Agent[PropertyType.DeviceAddress]);
            Enabled = AddProperty<bool>(Agent[PropertyType.Enable]);
            Polling = AddProperty<bool>(Agent[PropertyType.DevicePolling]);
            DataFieldSize = AddProperty<int>(Agent[PropertyType.DataFiledSize]);

            Password = AddProperty<string>(Agent[PropertyType.DevicePassword]);
            AccessLevel = AddProperty<DeviceAccessLevel>(Agent[PropertyType.DeviceAccessLevel]);
            ConnectionOnline = AddProperty<bool>(Agent[PropertyType.HaveConnection]);

            Debug = AddProperty<bool>(Agent[PropertyType.DebugMode]);
            Description = AddProperty<string>(Agent[PropertyType.Note]);

            SerialNumber = AddProperty<string>(Agent[PropertyType.DeviceSerialNo]);
        }

        /// <summary>
        /// Выбирает все параметры(в том числе и вложенные Journals - типа CPartitiveTypedVariable)
        /// </summary>
        /// <returns>Словарь параметров, ключ - DLMS спецификация параметра</returns>
        private Dictionary<string, IPropertyBase> GetAllParameters()
        {
            var variables = new Dictionary<string, IPropertyBase>();
            // Dictionary.Add throws ArgumentException if two properties return the same DLMSSpecs
            // key.
            foreach (var prop in this._device.DLMSProperties(true))
            {
                var key = prop.DLMSSpecs();
                variables.Add(key, prop);
            }

            return variables;
        }

        /// <summary>Сгенерировать событие StateChanged </summary>
        private void RaiseStateChanged()
        {
            if (StateChanged != null)
                EventArgExtensions.Raise(new TypedEventArgs<Device>(this), this, ref StateChanged);
        }

        /// <summary>
        /// Marks the device as polled in this session when Polling is true while commands are
        /// pending. Only AddCommand or RemoveCommand clear the flag again. StateChanged is raised
        /// on every Polling change.
        /// </summary>
        private void OnPollingChanged(object sender, PropertyChangedEventArgs e)
        {
            bool hasCommands = false;

            lock (_deviceCommands)
            {
                hasCommands = _deviceCommands.Count > 0;
            }

            if (hasCommands && !PolledInCurrentSession && Polling.Value)
                PolledInCurrentSession = true;

            RaiseStateChanged();
        }

        private void OnConnectionOnlineChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseStateChanged();
        }

        #endregion
    }
}
