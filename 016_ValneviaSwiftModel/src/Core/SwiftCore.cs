/*
 * Keeps the in-memory model of communication channels, devices, tariff calendars and display
 * configurations held in an address space, and turns requests into device commands. One
 * constructor takes an external command manager; the other takes a storage and no manager, so Init
 * starts a plugin sandbox that becomes the manager, and RemoteConnection tests whether that
 * sandbox exists. Init must run before use: it loads objects, hooks devices and channels back to
 * this class, then starts the sandbox or follows link events. Command methods prepare the channel
 * and device, run commands without waiting, and completion handlers copy results into parameters.
 */
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;
using Valnevia.Swift.Model.Core.Commands;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Model.Core.Config.PowerUser;
using Valnevia.Swift.Model.Core.Diagnostics;
using Valnevia.Swift.Model.Core.Diagnostics.Detectors;
using Valnevia.Swift.Model.Core.Diagnostics.Solutions;
using Valnevia.Swift.Model.Core.Subscribers;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Valnevia.Swift.Model.Objects.Display;
using NLog;
using Valnevia.Services.Space.Logic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Thread.Utils;
using Module = VELRENIA.Model.DLMS.Module;

namespace Valnevia.Swift.Model.Core
{
	internal class SwiftCore : ISwiftCore, ISwiftCoreUtils
	{
		#region Fields

		/// <summary>
		/// Address space holding every model object; every lookup, creation and removal here goes
		/// through it or through _logic.
		/// </summary>
		private IAddressSpace _space;
		private IRightLogic _logic;
		private Logger _logger;

		/// <summary>
		/// Set by the first constructor. In the storage constructor it stays null until RunSandbox
		/// assigns the sandbox to it, so no command can run before Init finishes.
		/// </summary>
		private ICommandManager _commandManager;
		/// <summary>
		/// Non-null only after RunSandbox; RemoteConnection is true exactly while this is null,
		/// which also covers a local core whose Init has not yet run.
		/// </summary>
		private SandboxConnections _sandboxConnections;

		private object _opcSync;

		/// <summary>
		/// Also used as the lock for channel membership. Wherever both are needed, this list is
		/// locked before a single channel object, and events are raised only after both locks are
		/// released.
		/// </summary>
		private List<Channel> _channels;

		/// <summary>
		/// Cache filled on first use by the CommunicationRoot property.
		/// </summary>
		private IObjectBase _communicationRoot;

		/// <summary>
		/// Only the storage constructor sets this; with it null, Save does nothing.
		/// </summary>
		private readonly IAddressSpaceStorage _storage;

		private List<TariffCalendar> _tariffCalendars;
		private List<ConfigsDisplay> _displayConfigs;

		/// <summary>
		/// Filled on the first call to GetAllMeasureParameters and returned unchanged by every
		/// later call.
		/// </summary>
		private MeasureParameter[] _allMeasureParameters;
		private IDiagnosticsService _diagnostics;
		private YearScheduleManager _yearSchedules;
		/// <summary>
		/// Passed to Loader.Load in Init; the storage constructor leaves it null.
		/// </summary>
		private readonly int? _remoteChannelId;

		private IProfilesManager _powerUserProfiles;

		#endregion


		/// <summary>
		/// Used when commands go through an already existing manager: because _commandManager is
		/// not null, Init subscribes to link events instead of starting a sandbox, and _storage
		/// stays null so Save has no effect.
		/// </summary>
		internal SwiftCore(IAddressSpace space, IRightLogic logic, ICommandManager commandManager, int? channelId)
		{
			Exports = new Exports();
			Subscribers = new Subscribers.Subscribers(Utils.GetSubscribersFolder());
			BaseInit(space, logic, commandManager);
			this._remoteChannelId = channelId;
		}

		/// <summary>
		/// Builds its own SpaceLogic over the space and passes a null command manager, which makes
		/// Init start the plugin sandbox; the storage is kept for Save.
		/// </summary>
		internal SwiftCore(IAddressSpace space, IAddressSpaceStorage storage)
		{
			Exports = new Exports();
			Subscribers = new Subscribers.Subscribers(Utils.GetSubscribersFolder());
			var logic = new SpaceLogic(space);
			BaseInit(space, logic, null);
			_storage = storage;
		}

		public event EventHandler<ChannelEventArgs> ChannelAdded;
		public event EventHandler<ChannelEventArgs> ChannelRemoved;
		
		public event EventHandler<TypedEventArgs<TariffCalendar>> TariffCalendarAdded;
		public event EventHandler<TypedEventArgs<TariffCalendar>> TariffCalendarRemoved;

		public event EventHandler<TypedEventArgs<ConfigsDisplay>> DisplayConfigsAdded;
		public event EventHandler<TypedEventArgs<ConfigsDisplay>> DisplayConfigsRemoved;

		public event EventHandler<TypedEventArgs<Device>> DeviceAdded;
		public event EventHandler<TypedEventArgs<Device>> DeviceRemoved;

		public event EventHandler<TypedEventArgs<Parameter>> ParameterChanged;
		public event EventHandler<TypedEventArgs<Property>> PropertyChanged;

		public IEnumerable<Channel> Channels
		{
			get { return _channels; }
		}

		public IEnumerable<ConfigsDisplay> DisplayConfigs
		{
			get { return _displayConfigs; }
		}

		/// <summary>
		/// Collects measure parameter definitions from the three device definitions the calls name,
		/// drops duplicate definitions, converts each to a MeasureParameter and filters out three
		/// addresses by their string form. The resulting array is cached, so later changes to the
		/// dictionary are not seen by later calls.
		/// </summary>
		public IEnumerable<MeasureParameter> GetAllMeasureParameters()
		{
			if (_allMeasureParameters != null)
			{
				return _allMeasureParameters;
			}


			var parameters = new List<IObjectDefinition>();
			parameters.AddRange(GetAllMeasureParametersC04());
			parameters.AddRange(GetAllMeasureParametersC05());
			parameters.AddRange(GetAllMeasureParametersC07());

			_allMeasureParameters = parameters.Distinct().Select(CreateMeasureParameter)
				.Where(x => x.Address.ToString() != "CID=3;LN=1.0.72.7.128.255;Att=2" && x.Address.ToString() != "CID=3;LN=1.0.52.7.128.255;Att=2" &&
							x.Address.ToString() != "CID=3;LN=1.0.32.7.128.255;Att=2").ToArray();

			return _allMeasureParameters;
		}

		/// <summary>
		/// Runs a config-session command at once, outside any sequence, and returns without waiting
		/// for it.
		/// </summary>
		public void IncreaseDevicePriority(Device device)
		{
			StartConfigSession(device);
		}

		public IEnumerable<TariffCalendar> TariffCalendars
		{
			get { return _tariffCalendars; }
		}

		public IYearScheduleManager YearScheduleManager
		{
			get { return _yearSchedules; }
		}

		/// <summary>
		/// True whenever no sandbox was started, so this core does not drive plugins itself;
		/// several methods skip deactivation or plugin-mode setup in that case.
		/// </summary>
		public bool RemoteConnection
		{
			get { return (_sandboxConnections == null); }
		}

		public IDictionary Dictionary
		{
			get { return _space.Dictionary; }
		}


		public ISwiftExport Exports { get; }

		public IDiagnosticsService Diagnostics
		{
			get { return _diagnostics; }
		}

		public ISubscribers Subscribers { get; }

		public IProfilesManager PowerUserProfiles => _powerUserProfiles;


		#region Публичные методы

		/// <summary>
		/// The channel object is created under the communication root, wrapped, filled with the
		/// given properties and added to the list before SetupChannel deactivates it and attaches
		/// the channel event handler. A virtual channel also gets a virtual device group object as
		/// its child. ChannelAdded is raised last, after the list lock is released.
		/// </summary>
		public Channel AddChannel(IObjectDefinition channelType, IEnumerable<PropertyValue> properties)
		{
			if (channelType == null) { throw new ArgumentNullException(nameof(channelType));}
			if (properties == null) { throw new ArgumentNullException(nameof(properties)); }

			var channelObj = _logic.AddObject(CommunicationRoot, channelType);
			var channel = Factory.CreateChannel(channelObj);

			foreach (var prop in properties)
			{
				channel.Set(prop.Type, prop.Value);
			}

			lock (_channels)
			{
				_channels.Add(channel);
			}

			SetupChannel(channel);

			if (channelType.ID == (int)ObjectConsts.ChannelVirtual)
			{
				_logic.AddObject(channel.SourceObject, Dictionary.GetObjectByID((int)ObjectConsts.DeviceTemplateVirtualGroup));
			}

			if (ChannelAdded != null)
			{
				EventArgExtensions.Raise(new ChannelEventArgs(channel), this, ref ChannelAdded);
			}

			return channel;
		}

		/// <summary>
		/// Only definitions of type SimpleDevice are accepted. The object is created and set up
		/// while the channel is locked, so link handlers working on the same channel cannot add the
		/// same device at the same time; DeviceAdded is raised after the lock is released.
		/// </summary>
		public Device AddDevice(Channel channel, IObjectDefinition deviceType, IEnumerable<PropertyValue> properties = null)
		{
			if (channel == null) { throw new ArgumentNullException(nameof(channel)); }
			if (deviceType == null) { throw new ArgumentNullException(nameof(deviceType)); }
			if (deviceType.Type != ObjectType.SimpleDevice) { throw new SwiftException(Strings.Properties.Resources.WrongDeviceType); }

			Device device;

			lock (channel)
			{
				var deviceObject = _logic.AddObject(channel.ChannelObject, deviceType);
				device = CreateAndSetupDeviceObject(channel, deviceObject, properties);
			}

			if (DeviceAdded != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<Device>(device), this, ref DeviceAdded);
			}

			return device;
		}

		/// <summary>
		/// Creates a device of the same definition in the given channel, which may differ from the
		/// source one, and copies six connection and identity values; the name and parameter values
		/// are not copied.
		/// </summary>
		public Device CopyDevice(Channel channel, Device device)
		{
			if (channel == null) { throw new ArgumentNullException(nameof(channel)); }
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			var newDevice = AddDevice(channel, device.DeviceDefinition);
			newDevice.Address.Value = device.Address.Value;
			newDevice.Password.Value = device.Password.Value;
			newDevice.AccessLevel.Value = device.AccessLevel.Value;
			newDevice.DataFieldSize.Value = device.DataFieldSize.Value;
			newDevice.Description.Value = device.Description.Value;
			newDevice.SerialNumber.Value = device.SerialNumber.Value;

			return newDevice;
		}

		/// <summary>
		/// Copies the definition and every property value into a new channel under the
		/// communication root; devices of the source channel are not copied.
		/// </summary>
		public Channel CopyChannel(Channel channel)
		{
			if (channel == null) { throw new ArgumentNullException(nameof(channel)); }

			return AddChannel(channel.Definition, channel.Properties.Select(p => new PropertyValue(p.Definition.Type, p.Value)));
		}

		/// <summary>
		/// The serial number alone selects the device definition; an unknown serial gives a default
		/// info and an exception. The address and serial are written to the agent as properties
		/// before setup, then written again as common parameters with entered and good quality,
		/// because setup marks every parameter as uncertain.
		/// </summary>
		public Device AddDevice(Channel channel, string serialNumber, int deviceAddress)
		{
			if (channel == null) { throw new ArgumentNullException(nameof(channel)); }
			if (serialNumber == null) { throw new ArgumentNullException(nameof(serialNumber)); }

			var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(serialNumber);
			if (deviceInfo.IsDefault())
			{
				throw new SwiftException(String.Format(Strings.Properties.Resources.UnknownDeviceSerialNumber, serialNumber));
			}

			var additionParameters = new[]
			{
				new PropertyValue(PropertyType.DeviceAddressRaw, deviceAddress),
				new PropertyValue(PropertyType.SerialNumber, serialNumber),
			};

			var device = AddDevice(channel, Dictionary.GetObjectByID((int)deviceInfo.SwiftDeviceType()), additionParameters);

			device.Common.SerialNumber.SetValue(serialNumber, DateTime.UtcNow, Quality.Entered | Quality.Workable | Quality.Good);
			device.Common.DeviceAddress.SetValue(deviceAddress, DateTime.UtcNow, Quality.Entered | Quality.Workable | Quality.Good);

			return device;
		}

		/// <summary>
		/// Builds the smallest usable calendar: one day, one week that uses that day and one season
		/// that uses that week, each named with its resource word and the number 1. The calendar
		/// object's own generated name is then copied into the data, since nameFromData is false.
		/// </summary>
		public TariffCalendar AddTariffCalendar()
		{
			var calendarData = new Valnevia.Data.Tariffs.TariffCalendar();
			var tariffDay = calendarData.AddDay();
			tariffDay.Name = string.Format("{0} 1", Common.Strings.Properties.Resources.Day);

			var week = calendarData.AddWeek(tariffDay);
			week.Name = string.Format("{0} 1", Common.Strings.Properties.Resources.Week);

			var season = calendarData.AddSeason(week);
			season.Name = string.Format("{0} 1", Common.Strings.Properties.Resources.Season);

			return AddTariffCalendar(calendarData, false);
		}

		public TariffCalendar AddTariffCalendar(Valnevia.Data.Tariffs.TariffCalendar calendarData)
		{
			return AddTariffCalendar(calendarData, true);
		}

		/// <summary>
		/// Does nothing when the source file is missing. Save waits for pending property writes and
		/// closes the storage before the copy, so the copied file holds every written value; the
		/// target is overwritten if it exists.
		/// </summary>
		public void SaveAs(string pathAddressSpace, string pathSaveAddressSpace)
		{
			if (File.Exists(pathAddressSpace))
			{
				Save();
				File.Copy(pathAddressSpace, pathSaveAddressSpace, true);
			}
		}

		/// <summary>
		/// True imports a channel array, each channel with its devices; false imports a flat device
		/// array into the given channel, which must then not be null because AddDevice rejects a
		/// null channel. A missing file returns quietly. Cancellation throws between items, and
		/// objects imported before that stay in the model.
		/// </summary>
		public void ImportObjects(bool importChannel, string pathImport, IProgress<double> progress, CancellationToken token, Channel channel = null)
		{
			const bool import = true;

			if (!File.Exists(pathImport)) { return; }

			XmlSerializer channelSerializer = new XmlSerializer(typeof(Serialization.Channel[]));
			XmlSerializer deviceSerializer = new XmlSerializer(typeof(Serialization.Device[]));

			// The stream is opened here and closed when this method leaves.
			using (var stream = new FileStream(pathImport, FileMode.Open, FileAccess.Read))
			{
				if (importChannel == import)
				{
					var channels = (Serialization.Channel[])channelSerializer.Deserialize(stream);
					ImportChannels(channels, progress, token);
					return;
				}

				var devices = (Serialization.Device[])deviceSerializer.Deserialize(stream);
				ImportDevices(devices, channel, progress, token);
			}

		}

		/// <summary>
		/// True writes the channels with their nested devices; false writes every device of every
		/// given channel as one flat array. The target file is created or overwritten.
		/// </summary>
		public void ExportObjects(bool exportChannel, string pathExport, IEnumerable<ModelChannel> modelChannels, IProgress<double> progress,
			CancellationToken token)
		{
			const bool import = true;

			IEnumerable<Serialization.Channel> addChanels;
			IEnumerable<Serialization.Device> addDevices;

			XmlSerializer serializerChanel = new XmlSerializer(typeof(Serialization.Channel[]));
			XmlSerializer serializerDevice = new XmlSerializer(typeof(Serialization.Device[]));

			var stream = new FileStream(pathExport, FileMode.Create);

			if (exportChannel == import)
			{
				addChanels = GetObjectChannels(modelChannels).ToArray();
				serializerChanel.Serialize(stream, addChanels);
			}
			else
			{
				addDevices = GetObjectDevices(modelChannels).ToArray();
				serializerDevice.Serialize(stream, addDevices);
			}

			stream.Close();

		}

		/// <summary>
		/// A calendar that is not in the list is ignored and raises no event. Removal from the list
		/// and from the space happens under the list lock; TariffCalendarRemoved is raised after
		/// it.
		/// </summary>
		public void RemoveTariffCalendar(TariffCalendar calendar)
		{
			if (calendar == null) { throw new ArgumentNullException(nameof(calendar)); }

			lock (_tariffCalendars)
			{
				if (!_tariffCalendars.Contains(calendar))
				{
					return;
				}

				_tariffCalendars.Remove(calendar);
				_space.RemoveObject(calendar.SourceObject);
			}

			if (TariffCalendarRemoved != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<TariffCalendar>(calendar), this, ref TariffCalendarRemoved);
			}
		}

		/// <summary>
		/// Each calendar is converted to its three DLMS byte profiles and compared byte by byte
		/// with the given ones; the first calendar whose three profiles all match is returned. A
		/// calendar whose conversion throws is logged and skipped, and any null argument gives null
		/// without searching.
		/// </summary>
		public TariffCalendar FindTariffCalendar(byte[] dayProfile, byte[] weekProfile, byte[] seasonProfile)
		{
			if (dayProfile == null || weekProfile == null || seasonProfile == null)
			{
				return null;
			}

			lock (_tariffCalendars)
			{
				foreach (var calendar in TariffCalendars)
				{
					try
					{
						byte[] day, week, season;
						CalendarConverter.ToDlmsData(calendar.Data, out day, out week, out season);

						if (dayProfile.SequenceEqual(day) && weekProfile.SequenceEqual(week) && seasonProfile.SequenceEqual(season))
						{
							return calendar;
						}
					}
					catch (Exception ex)
					{
						_logger.Error(ex, "Сбой при поиске тарифного расписания");
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The encoding depends on the device, so each configuration is converted for this device
		/// before the byte comparison; the first equal one wins, and a conversion failure is logged
		/// and the search goes on.
		/// </summary>
		public ConfigsDisplay FindConfigsDisplay(byte[] config, Device device)
		{
			if (device == null)
			{
				return null;
			}
			if (config == null)
			{
				return null;
			}

			lock (_displayConfigs)
			{
				foreach (var displayConfigs in DisplayConfigs)
				{
					try
					{
						byte[] configDisplay;
						DisplayConfigsConverter.ToDlmsData(displayConfigs.Data, device, out configDisplay);


						if (config.SequenceEqual(configDisplay))
						{
							return displayConfigs;
						}
					}
					catch (Exception ex)
					{
						_logger.Error(ex, "Сбой при поиске тарифного расписания");
					}

				}
			}
			return null;
		}

		/// <summary>
		/// Adds an empty configuration named after its newly created object.
		/// </summary>
		public ConfigsDisplay AddConfigsDispaly()
		{
			return AddConfigsDispaly(new Valnevia.Data.Display.ConfigDisplay(), false);
		}

		public ConfigsDisplay AddConfigsDispaly(Valnevia.Data.Display.ConfigDisplay gridConfig)
		{
			return AddConfigsDispaly(gridConfig, true);
		}

		public void RemoveConfigsDispaly(ConfigsDisplay config)
		{
			if (config == null) { throw new ArgumentNullException(nameof(config)); }

			lock (_displayConfigs)
			{
				if (!_displayConfigs.Contains(config))
				{
					return;
				}

				_displayConfigs.Remove(config);
				_space.RemoveObject(config.SourceObject);
			}

			if (DisplayConfigsRemoved != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<ConfigsDisplay>(config), this, ref DisplayConfigsRemoved);
			}
		}

		/// <summary>
		/// With no parent, or a parent without a source object, the allowed definitions under the
		/// communication root are returned. Only definitions that carry the default-shown tag pass.
		/// </summary>
		public IEnumerable<IObjectDefinition> AvailableForAdd(BaseObject parent)
		{
			var objectBaseTemp = parent?.SourceObject;
			if (objectBaseTemp == null)
			{
				objectBaseTemp = CommunicationRoot;
			}
			var objectBase = objectBaseTemp;
			return _logic.AllowedDefinitionsToCreate(objectBase).Where(o => o.CheckTag(RightLogicUtils.DefaultShowedIncludingListTag));
		}

		/// <summary>
		/// Возвращает объект устройства с вложенными настройками
		/// </summary>
		/// <param name="deviceType"></param>
		/// <returns></returns>
		public Device GetTemplateDevice(DeviceType deviceType)
		{
			// A separate in-memory space that shares only the dictionary, so the template objects
			// never reach the real address space or its storage.
			var fakeSpace = new AddressSpaceInMemory(_space.Dictionary, null, null);
			var fakelogic = new SpaceLogic(fakeSpace);

			var fakeRootObject = fakeSpace.AddObject(null, ObjectConsts.RootCommunication);
			// 048's logic puts the device in the storage of physical devices, beside its agent.
			fakeSpace.AddObject(fakeSpace.AddObject(null, ObjectConsts.PhysicRoot), ObjectConsts.PknOutsideDevices);
			// A channel agent of a fixed physical channel type is used as the parent whatever
			// channel the device will later go into.
			var fakeChannelAgentObject = fakelogic.Add(fakeRootObject, ObjectConsts.Physical6Channel);
			var fakeDeviceObject = fakelogic.Add(fakeChannelAgentObject, deviceType);
			// Creates the nested configuration objects, so the returned device exposes its
			// settings with their default values.
			Loader.CheckAndCreateConfigObjects(fakeDeviceObject, fakelogic);

			var device = Factory.CreateDevice(fakeDeviceObject);
			return device;
		}

		public IObjectBase CreateInstance(ObjectConsts type)
		{
			return _space.CreateObjectInstance((int)type);
		}

		/// <summary>
		/// Возвращает объект отрендеренного канала (создание канала связи в объекте)
		/// без его добавления в коллекцию каналов и сохранения в адресном пространстве
		/// Позволяет получить настройки канала с дефолтными значениями, заданными разработером XML модели
		/// </summary>
		/// <param name="channelType"></param>
		/// <returns></returns>
		public Channel GetTemplateChannel(ChannelType channelType)
		{
			// Same in-memory approach as GetTemplateDevice; the channel gets no devices and is
			// never added to the channel list.
			var fakeSpace = new AddressSpaceInMemory(_space.Dictionary, null, null);
			var fakelogic = new SpaceLogic(fakeSpace);

			var fakeRootObject = fakeSpace.AddObject(null, ObjectConsts.RootCommunication);
			var fakeChannelAgentObject = fakelogic.Add(fakeRootObject, channelType);
			var channel = Factory.CreateChannel(fakeChannelAgentObject);
			return channel;
		}

		/// <summary>
		/// Fails with an exception as soon as a device still has queued commands; devices removed
		/// earlier in the loop stay removed. The device list is copied first because RemoveDevice
		/// changes it. The channel is disposed only after ChannelRemoved is raised, so handlers
		/// still get a live channel.
		/// </summary>
		public void RemoveChannel(Channel channel)
		{
			if (channel == null) { throw new ArgumentNullException(nameof(channel)); }

			lock (_channels)
			lock (channel)
			{
				foreach (var device in channel.Devices.ToArray())
				{
					if (device.HasCommands)
					{
						throw new SwiftException(String.Format(Strings.Properties.Resources.DeviceCommandQueueIsNotEmpty, device.Name));
					}
					RemoveDevice(device);
				}

				// The _channels lock is taken before the channel lock, the same order used in
				// OnRemoteLinkRemoved and DeactivateAll.
				lock (_channels)
				{
					_channels.Remove(channel);
				}

				_logic.RemoveObject(channel.SourceObject, true);

				if (ChannelRemoved != null)
				{
					EventArgExtensions.Raise(new ChannelEventArgs(channel), this, ref ChannelRemoved);
				}
				((IDisposable)channel).Dispose();
			}
		}

		/// <summary>
		/// A device with queued commands cannot be removed. Removal from the space and from the
		/// channel happens under the channel lock; DeviceRemoved is raised outside it and the
		/// device is disposed last.
		/// </summary>
		public void RemoveDevice(Device device)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			if (device.HasCommands)
			{
				throw new SwiftException(String.Format(Strings.Properties.Resources.DeviceCommandQueueIsNotEmpty, device.Name));
			}

			lock (device.Channel)
			{
				_logic.RemoveObject(device.SourceObject, true);
				device.Channel.RemoveDevice(device);
			}

			if (DeviceRemoved != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<Device>(device), this, ref DeviceRemoved);
			}
			((IDisposable)device).Dispose();
		}

		public ISwiftCommand SynchronizeTime(Device device, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			// Every command method follows this pattern: prepare the channel and device, start the
			// command and return it at once; the caller learns of progress only through the state
			// handler.
			PrepareChannelAndDevice(device);

			var command = new SwiftSynchronizeTimeCommand(_space, _commandManager, device, commandStateHandler);
			command.Run();
			return command;
		}

		public ISwiftCommand ReconnectRelay(RelayModule relay, bool forceConnect, Action<ISwiftCommand> commandStateHandler)
		{
			if (relay == null) { throw new ArgumentNullException(nameof(relay)); }

			var device = relay.Device;
			PrepareChannelAndDevice(device);

			// The sequence is typed by RelayMode because a forced reconnect keeps the relay's
			// original mode in UserData and writes it back later.
			var sequence = new SwiftCommandSequence<RelayMode>(device, commandStateHandler, _commandManager);
			AddReconnectRelayCommands(sequence, relay, forceConnect, commandStateHandler);
			sequence.Run();
			return sequence;
		}

		public ISwiftCommand DisconnectRelay(RelayModule relay, Action<ISwiftCommand> commandStateHandler)
		{
			if (relay == null) { throw new ArgumentNullException(nameof(relay)); }

			var device = relay.Device;
			PrepareChannelAndDevice(device);

			// Each step checks at run time whether the device supports remote switching and does
			// nothing if it does not.
			var sequence = CreateDisconnectRelayCommand(relay, commandStateHandler);
			sequence.Run();
			return sequence;
		}

		public ISwiftCommand SetTime(Device device, DateTime? time, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PrepareChannelAndDevice(device);

			// A null time is passed on unchanged to the set-time command; ResetToFactorySettings
			// uses this same path with null.
			var sequence = new SwiftCommandSequence<int>(device, commandStateHandler, _commandManager);
			this.AddSetTimeCommands<int>(device, time, commandStateHandler, sequence);
			sequence.Run();
			return sequence;
		}

		public ISwiftCommand ReadParameters(Device device, IEnumerable<ParameterAddress> parameters, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }
			if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

			PrepareChannelAndDevice(device);

			HashSet<ParameterAddress> selectiveParameters;
			HashSet<ParameterAddress> simpleParameters;
			// Addresses the device does not know are dropped; the rest are split into selective
			// and plain reads by class id and attribute.
			SeparateParameters(device, parameters, out selectiveParameters, out simpleParameters);


			var sequence = new SwiftCommandSequence<int>(device, commandStateHandler, _commandManager);

			// Plain reads run before selective ones. If both sets are empty the sequence is still
			// run, with no steps.
			if (simpleParameters.Count != 0)
			{
				sequence.Add(CreateReadParameterCommand(device, commandStateHandler, simpleParameters));
			}

			if (selectiveParameters.Count != 0)
			{
				var command = new SwiftSelectiveGetCommand(_space, _commandManager, device, commandStateHandler, selectiveParameters);
				command.Completed += OnSelectiveGetCommandCompleted;
				sequence.Add(command);
			}

			sequence.Run();
			return sequence;
		}

		public ISwiftCommand ReadSelective(Device device, IEnumerable<ParameterAddress> parameters, DateTime from, DateTime to,
			Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }
			if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }
			// Equal bounds are accepted; only a start after the end is rejected.
			if (from > to) { throw new ArgumentException(string.Format(Common.Strings.Properties.Resources.FromGreaterThenToErrorMessage, from, to)); }

			PrepareChannelAndDevice(device);

			// Addresses unknown to the device are dropped before the command is built.
			var realParameters = parameters.Where(p => device.Get(p) != null);

			var command = new SwiftSelectiveGetCommand(_space, _commandManager, device, commandStateHandler, realParameters, from, to);
			command.Completed += OnSelectiveGetCommandCompleted;
			command.Run();
			return command;
		}

		public ISwiftCommand WriteParameters(Device device, IEnumerable<ParameterAddress> parameters, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }
			if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }
			PrepareChannelAndDevice(device);

			var sequence = new SwiftCommandSequence<int>(device, commandStateHandler, _commandManager);

			// The relay schedule entries, if among the addresses, get their own command ahead of
			// the set command for the other parameters.
			foreach (var setCommand in CreateWriteParametersCommands(device, commandStateHandler, parameters))
			{
				sequence.Add(setCommand);
			}

			sequence.Run();
			return sequence;
		}

		public ISwiftCommand UpdateFirmware(Device device, byte[] firmware, Module module, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }
			if (firmware == null) { throw new ArgumentNullException(nameof(firmware)); }
			PrepareChannelAndDevice(device);

			var command = new SwiftUpdateFirmwareCommand(_space, _commandManager, device, commandStateHandler, firmware, module);
			// The completion handler attached here does nothing.
			command.Completed += OnUpdateFirmwareCompleted;
			command.Run();
			return command;
		}

		public ISwiftCommand RestartDevice(Device device, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PrepareChannelAndDevice(device);

			var command = new SwiftRestartDeviceCommand(_space, _commandManager, device, commandStateHandler);
			command.Run();
			return command;
		}

		/// <summary>
		/// Order of steps: read the serial number, write defaults to every resettable parameter,
		/// apply meter relay and tariff resets, write default address and passwords, then set time
		/// if asked.
		/// </summary>
		public ISwiftCommand ResetToFactorySettings(Device device, ResetToFactorySettingsConfig config, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PrepareChannelAndDevice(device);

			var sequence = new SwiftCommandSequence<RelayMode>(device, commandStateHandler, _commandManager);
			sequence.Add(CreateReadParameterCommand(device, commandStateHandler, new[] { device.Common.SerialNumber.Address }));
			// Built when the sequence reaches this step, so defaults are applied after the serial
			// read has finished. Each writable parameter not marked as never reset gets its
			// default; a meter that supports remote switching has its power-management mode set to
			// ForRRE over that default before the set command is made from the same addresses.
			sequence.Add((s, command) =>
			{
				var sequenceParameters = device.AllParameters.Where(IsForFactoryReset).ToArray();
				foreach (var parameter in sequenceParameters)
				{
					parameter.SetDefaultValue();
				}
				if (device is MeterDevice meterDevice)
				{
					if (meterDevice.IsSupportTU())
					{
						meterDevice.PowerManagement.Mode.Value = PowerManagementMode.ForRRE;
					}
				}
				return CreateSetCommand(device, commandStateHandler, sequenceParameters.Select(p => p.Address));
			});

			AddMeterSpecificResetCommands(device, config, commandStateHandler, sequence);
			AddResetPasswordsAndAddressCommands(device, commandStateHandler, sequence);
			if (config.SetSystemTime)
			{
				this.AddSetTimeCommands<RelayMode>(device, null, commandStateHandler, sequence);
			}

			sequence.Run();
			return sequence;
		}

		public ISwiftCommand CleanEnergy(Device device, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PrepareChannelAndDevice(device);

			var command = new SwiftResetEnergyCommand(_space, _commandManager, device, commandStateHandler);
			command.Run();
			return command;
		}

		/// <summary>
		/// Only the communicator device type is accepted. The current USPD enable flag is read and
		/// saved in UserData, the flag is written as 0, read back five times, the query state is
		/// written with its default, and finally the saved flag is written back. With a flag of 1,
		/// the device sees 0 during the middle steps and 1 again at the end.
		/// </summary>
		public ISwiftCommand InitUspd(Device device, Action<ISwiftCommand> stateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			var communicator = device as ValneviaMk01;
			if (communicator == null) { throw new ArgumentException(Strings.Properties.Resources.CommunicatorObjectExpected, nameof(device)); }

			PrepareChannelAndDevice(device);

			var sequence = new SwiftCommandSequence<int>(communicator, stateHandler, _commandManager);

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));
			sequence.Add((s, prvCommand) =>
			{
				// Runs after the first read, so UserData receives the value just read from the
				// device rather than the cached one.
				sequence.UserData = communicator.Uspd.IsEnabled.Value;
				communicator.Uspd.IsEnabled.Value = 0;
				return CreateWriteParametersCommands(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }).First();
			});

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));

			sequence.Add(CreateReadParameterCommand(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }));

			// Unlike the lambda steps, this default is applied and the write command built at
			// once, while the sequence is still being assembled.
			communicator.Uspd.QueryState.SetDefaultValue();

			sequence.Add(CreateWriteParametersCommands(communicator, stateHandler, new[] { communicator.Uspd.QueryState.Address }).First());


			sequence.Add((s, prvCommand) =>
			{
				communicator.Uspd.IsEnabled.Value = sequence.UserData;
				return CreateWriteParametersCommands(communicator, stateHandler, new[] { communicator.Uspd.IsEnabled.Address }).First();
			});

			sequence.Run();

			return sequence;
		}

		public ISwiftCommand CleanProfiles(Device device, IEnumerable<ParameterAddress> profiles, Action<ISwiftCommand> commandStateHandler)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PrepareChannelAndDevice(device);

			var command = new SwiftCleanProfilesCommand(_space, _commandManager, device, profiles, commandStateHandler);
			command.Run();
			return command;
		}

		/// <summary>
		/// A sequence cancels its own members through the manager; a single command is cancelled by
		/// its id.
		/// </summary>
		public void Cancel(ISwiftCommand command)
		{
			if (command is SwiftCommandSequenceBase)
			{
				((SwiftCommandSequenceBase)command).Cancel(_commandManager);
			}
			else
			{
				_commandManager.CancelCommand(command.Id);
			}
		}

		public void Save()
		{
			if (_storage == null)
			{
				return;
			}

			// The space writes property values to its storage in the background: all are written before it closes.
			_space.IsPropertyQueueEmpty.Wait();
			_storage.Close();
		}

		/// <summary>
		/// Removing handlers that were never added has no effect, so this is valid for both modes.
		/// Failures while stopping the sandbox are logged and not rethrown.
		/// </summary>
		public void Shutdown()
		{
			try
			{
				_space.LinksCreated -= OnRemoteLinksCreated;
				_space.LinksRemoved -= OnRemoteLinksRemoved;
				_logger.Info("Начинаем остановку песочницы...");
				_sandboxConnections?.Dispose();
				_logger.Info("Песочница остановлена");
			}
			catch (Exception exception)
			{

				_logger.Error(exception, "Сбой при остановке песочницы");
			}

			_opcSync = null;
		}

		private string PluginsSearchPath { get; set; }
		private string PluginsLogsPath { get; set; }

		#endregion

		#region Инициализация

		/// <summary>
		/// Progress is split in halves: loader steps report 0 to 0.5 and sandbox steps 0.5 to 1. A
		/// loader value of 0.6 is reported as 0.3 and a sandbox value of 0.4 as 0.7.
		/// </summary>
		internal void Init(IProgress<ProgressStep> progress, CancellationToken cancelation)
		{
			progress.Report(new ProgressStep(0, Strings.Properties.Resources.PreparingModel));

			var subProgress = new Progress<ProgressStep>(p => progress.Report(new ProgressStep(p.Percent / 2, p.Text)));

			var loader = new Loader(_space, _logic, subProgress, cancelation);
			var loadResult = loader.Load(_remoteChannelId);

			_channels.AddRange(loadResult.Channels);
			// Loaded devices get the same command-removed handler and core link that
			// CreateAndSetupDeviceObject gives to new ones.
			foreach (var channel in _channels)
			{
				SetupChannel(channel);
				foreach (var device in channel.Devices)
				{
					device.CommandRemoved += OnCommandRemovedFromDevice;
					device.SetCoreUtils(this);
				}
			}

			_tariffCalendars.AddRange(loadResult.Tariffs);
			_displayConfigs.AddRange(loadResult.DisplayConfigs);

			_yearSchedules = new YearScheduleManager(_space, _logic, loadResult.YearSchedules);

			// Checked before RunSandbox assigns the sandbox as manager, so this tells the storage
			// constructor apart from the other one.
			if (_commandManager == null)
			{
				subProgress = new Progress<ProgressStep>(p => progress.Report(new ProgressStep(0.5 + p.Percent / 2, p.Text)));
				RunSandbox(subProgress, cancelation);
			}
			else
			{
				_space.LinksCreated += OnRemoteLinksCreated;
				_space.LinksRemoved += OnRemoteLinksRemoved;
			}

			progress.Report(new ProgressStep(1, Strings.Properties.Resources.ModelPrepared));
		}

		/// <summary>
		/// Shared by both constructors. Diagnostics detectors receive this instance before the
		/// logger is set. Plugins are searched in a folder beside the executing assembly and log to
		/// a folder under the common documents directory.
		/// </summary>
		private void BaseInit(IAddressSpace space, IRightLogic logic, ICommandManager commandManager)
		{
			_space = space ?? throw new ArgumentNullException(nameof(space));
			_logic = logic ?? throw new ArgumentNullException(nameof(logic));
			_commandManager = commandManager;

			_channels = new List<Channel>();
			_tariffCalendars = new List<TariffCalendar>();
			_displayConfigs = new List<ConfigsDisplay>();
			_diagnostics = CreateDiagnostics();

			_logger = LogManager.GetCurrentClassLogger();

			var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			PluginsSearchPath = Path.Combine(currentPath, "Plugins");

			string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			PluginsLogsPath = Path.Combine(appData, "VALNEVIA", @"Logs\Valnevia.Swift.Wpf", @"Plugins");

			_powerUserProfiles = new ProfilesManager();
		}

		/// <summary>
		/// Reads the device clock, sets the time, then reads the clock again so the model shows the
		/// value after the change. The set command is made only when its step is reached and
		/// reports results through OnGetSetCommandCompleted.
		/// </summary>
		private void AddSetTimeCommands<T>(Device device, DateTime? time, Action<ISwiftCommand> commandStateHandler, SwiftCommandSequence<T> sequence)
		{
			sequence.Add(CreateReadParameterCommand(device, commandStateHandler, new[] { device.Clock.DeviceTime.Address }));

			sequence.Add((s, p) =>
			{
				var command = new SwiftSetTimeCommand(_space, _commandManager, device, commandStateHandler, time);
				command.Completed += OnGetSetCommandCompleted;
				return command;
			});

			sequence.Add(CreateReadParameterCommand(device, commandStateHandler, new[] { device.Clock.DeviceTime.Address }));
		}

		/// <summary>
		/// Non-meter devices get no extra steps. Tariff reset always runs for meters; relay
		/// reconnect only when the config asks for it.
		/// </summary>
		private void AddMeterSpecificResetCommands(Device device, ResetToFactorySettingsConfig config, Action<ISwiftCommand> commandStateHandler,
		   SwiftCommandSequence<RelayMode> sequence)
		{
			if (device is MeterDevice)
			{
				var meter = (MeterDevice)device;
				if (config.SwitchOnAllRelays)
				{
					AddRelayResetCommands(commandStateHandler, sequence, meter);
				}
				AddResetTariffsCommands(commandStateHandler, sequence, meter);
			}
		}

		/// <summary>
		/// The passive tariff activation date is taken from the clock value read in the step
		/// before, so the lambda must stay after that read. A device clock reading of 17:45 gives
		/// midnight of the same day. All tariff parameters are read back afterwards.
		/// </summary>
		private void AddResetTariffsCommands(Action<ISwiftCommand> commandStateHandler, SwiftCommandSequence<RelayMode> sequence, MeterDevice meter)
		{
			sequence.Add(CreateReadParameterCommand(meter, commandStateHandler, new[] { meter.Clock.DeviceTime.Address }));
			sequence.Add((s, p) =>
			{
				meter.Tariffs.PassiveTariff.DateActivatePassiveTariff.Value = meter.Clock.DeviceTime.Value.Date;
				return CreateWriteParametersCommands(meter, commandStateHandler, new[] { meter.Tariffs.PassiveTariff.DateActivatePassiveTariff.Address }).First();
			});

			sequence.Add(CreateReadParameterCommand(meter, commandStateHandler, meter.Tariffs.AllParameters.Select(p => p.Address).ToArray()));
		}

		private void AddRelayResetCommands(Action<ISwiftCommand> commandStateHandler, SwiftCommandSequence<RelayMode> sequence, MeterDevice meter)
		{
			AddReconnectRelayCommands(sequence, meter.PowerManagement.Relays.MasterRelay, false, commandStateHandler);
		}

		/// <summary>
		/// First step writes the default address and both passwords. The second step returns no
		/// command; it only switches the stored connection credentials to the new admin password
		/// and admin level, so any later command in the sequence can log in.
		/// </summary>
		private void AddResetPasswordsAndAddressCommands(Device device, Action<ISwiftCommand> commandStateHandler, SwiftCommandSequence<RelayMode> sequence)
		{
			sequence.Add((s, p) =>
			{
				device.Common.DeviceAddress.SetDefaultValue();
				device.Authorization.UserPassword.SetDefaultValue();
				device.Authorization.AdminPassword.SetDefaultValue();

				return CreateWriteParametersCommands(device, commandStateHandler, device.Common.DeviceAddress.Address, device.Authorization.UserPassword.Address,
					device.Authorization.AdminPassword.Address).First();
			});

			sequence.Add((s, p) =>
			{
				device.Password.Value = device.Authorization.AdminPassword.Value;
				device.AccessLevel.Value = DeviceAccessLevel.AdminLevel;
				return null;
			});
		}

		/// <summary>
		/// A parameter is reset only if its value is writable and its NotReseted meta attribute is
		/// 0; a missing attribute counts as 0.
		/// </summary>
		private static bool IsForFactoryReset(Parameter parameter)
		{
			if (!parameter.Definition.IsWriteableValue())
			{
				return false;
			}

			if (parameter.Definition.DLMSMetaAttribute("NotReseted", 0) != 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Link events arrive in batches; each link is handled on its own.
		/// </summary>
		private void OnRemoteLinksRemoved(object sender, Valnevia.Data.Space.LinksEventArgs<ILinkBase> e)
		{
			foreach (var link in e.Links)
				OnRemoteLinkRemoved(sender, new LinkBaseRemovedEventArg(link));
		}

		private void OnRemoteLinksCreated(object sender, Valnevia.Data.Space.LinksEventArgs<ILinkBase> e)
		{
			foreach (var link in e.Links)
				OnRemoteLinkCreated(sender, new LinkBaseCreatedEventArg(link));
		}

		/// <summary>
		/// A channel-to-agent link removes only the matching device from its channel; a link to a
		/// logical channel removes the whole channel. Unlike RemoveDevice and RemoveChannel,
		/// nothing is removed from the space and queued commands are not checked. Unknown channels
		/// or devices are ignored, and events are raised after the locks are released.
		/// </summary>
		private void OnRemoteLinkRemoved(object sender, LinkBaseRemovedEventArg e)
		{
			if (e.Link.To.IsAgent() && e.Link.From.IsLogicalChannel())
			{
				Device device;
				lock (_channels)
				{
					var channel = _channels.FirstOrDefault(c => c.SourceObject.Id == e.Link.From.Id);
					if (channel == null)
					{
						return;
					}

					lock (channel)
					{
						device = channel.Devices.FirstOrDefault(d => d.SourceObject.Id == e.Link.To.Id);
						if (device == null)
						{
							return;
						}

						device.Channel.RemoveDevice(device);
						((IDisposable)device).Dispose();
					}
				}

				if (DeviceRemoved != null)
				{
					EventArgExtensions.Raise(new TypedEventArgs<Device>(device), this, ref DeviceRemoved);
				}
			}
			else if (e.Link.To.IsLogicalChannel())
			{
				Channel channel;
				lock (_channels)
				{
					channel = _channels.FirstOrDefault(c => c.SourceObject.Id == e.Link.To.Id);
					if (channel == null)
					{
						return;
					}

					_channels.Remove(channel);
					((IDisposable)channel).Dispose();
				}

				if (ChannelRemoved != null)
				{
					EventArgExtensions.Raise(new ChannelEventArgs(channel), this, ref ChannelRemoved);
				}
			}
		}

		/// <summary>
		/// Only supported channel and device types are handled. The loop waits up to 30 one-second
		/// pauses for the agent to get any link, blocking the calling thread meanwhile. A device
		/// already present in the channel is not added twice.
		/// </summary>
		private void OnRemoteLinkCreated(object sender, LinkBaseCreatedEventArg e)
		{
			if (e.Link.From.IsLogicalChannel() && e.Link.To.IsAgent() && Factory.IsSupportedDevice(e.Link.To) &&
				Factory.IsSupportedChannel(e.Link.From))
			{
				for (int i = 0; i < 30; i++)
				{
					if (e.Link.To.AllLinks.Any())
					{
						break;
					}

					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
				}

				Device device;
				lock (_channels)
				{
					var channel = _channels.FirstOrDefault(c => c.SourceObject.Id == e.Link.From.Id);
					if (channel == null)
					{
						return;
					}

					lock (channel)
					{
						device = channel.Devices.FirstOrDefault(d => d.SourceObject.Id == e.Link.To.Id);
						if (device != null)
						{
							return;
						}

						device = CreateAndSetupDeviceObject(channel, e.Link.To);
					}
				}

				if (DeviceAdded != null)
				{
					EventArgExtensions.Raise(new TypedEventArgs<Device>(device), this, ref DeviceAdded);
				}
			}
		}

		/// <summary>
		/// Properties are written to the agent before configuration objects are created. Every
		/// parameter is marked uncertain until it is read. When the first device joins an enabled
		/// channel, the channel is switched off and on with a 200 ms pause; callers hold the
		/// channel lock, so the pause holds it too.
		/// </summary>
		private Device CreateAndSetupDeviceObject(Channel channel, IObjectBase deviceAgent, IEnumerable<PropertyValue> properties = null)
		{
			if (properties != null)
			{
				foreach (var p in properties)
				{
					deviceAgent.Set(p.Type, p.Value);
				}
			}

			SetupPluginWorkMode(deviceAgent);
			Loader.CheckAndCreateConfigObjects(deviceAgent, _logic);

			var newDevice = Factory.CreateDevice(deviceAgent, channel);

			foreach (var parameter in newDevice.AllParameters)
			{
				parameter.MarkAsUncertain();
			}

			newDevice.CommandRemoved += OnCommandRemovedFromDevice;
			channel.AddDevice(newDevice);

			if (channel.Enabled.Value && channel.Devices.Count() == 1)
			{
				channel.Enabled.Value = false;
				System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(200));
				channel.Enabled.Value = true;
			}

			newDevice.SetCoreUtils(this);

			return newDevice;
		}

		/// <summary>
		/// Lets a local core deactivate a device as soon as its command queue is empty.
		/// </summary>
		private void OnCommandRemovedFromDevice(object sender, TypedEventArgs<SwiftCommand> e)
		{
			DeactivateIfNoMoreCommands(e.Source.Device);
		}

		/// <summary>
		/// Progress is reported before each item, so four channels give 0, 0.25, 0.5 and 0.75; 1 is
		/// never reported here.
		/// </summary>
		private void ImportChannels(IEnumerable<Serialization.Channel> channels, IProgress<double> progress, CancellationToken token)
		{
			double i = 0;
			foreach (var chanel in channels)
			{
				token.ThrowIfCancellationRequested();
				progress.Report(i++ / channels.Count());
				ImportChannel(chanel);
			}
		}

		private void ImportDevices(IEnumerable<Serialization.Device> devices, Channel channel, IProgress<double> progress, CancellationToken token)
		{
			double i = 0;
			foreach (var device in devices)
			{
				token.ThrowIfCancellationRequested();
				progress.Report(i++ / devices.Count());
				ImportDevice(channel, device);
			}
		}

		/// <summary>
		/// Lazy: nothing is read from the model until the serializer enumerates the result.
		/// </summary>
		private IEnumerable<Serialization.Channel> GetObjectChannels(IEnumerable<ModelChannel> modelChannels)
		{
			foreach (var modelChannel in modelChannels)
			{
				yield return new Serialization.Channel(GetNameChannel(modelChannel.Channel), GetDefinitionIdChannel(modelChannel.Channel),
					GetDevicesChannel(modelChannel.Devices).ToArray(), PropertiesChanel(modelChannel.Channel).ToArray());
			}
		}

		/// <summary>
		/// Flattens all devices of all given channels into one sequence; the channel structure is
		/// lost.
		/// </summary>
		private IEnumerable<Serialization.Device> GetObjectDevices(IEnumerable<ModelChannel> modelChannels)
		{
			foreach (var modelChannel in modelChannels)
			{
				foreach (var device in modelChannel.Devices)

					yield return new Serialization.Device(GetNameDevice(device), GetDefinitionIdDevice(device), PropertiesDevice(device).ToArray(),
						ParametrsDevice(device).ToArray());
			}
		}

		/// <summary>
		/// Parameter values are restored with their stored timestamps and marked entered and good,
		/// so they do not stay uncertain after device setup.
		/// </summary>
		private void ImportDevice(Channel channel, Serialization.Device serDevice)
		{
			var property = GetProperty(serDevice).ToList();
			var device = AddDevice(channel, Dictionary.GetObjectByID(serDevice.DefinitionId), property);
			device.Name = serDevice.Name;
			foreach (var parametr in serDevice.Parameters)
			{
				device.Get(parametr.Address).SetValue(parametr.Value, parametr.Timestamp, Quality.Entered | Quality.Workable | Quality.Good);
			}
		}

		/// <summary>
		/// New and loaded channels both start deactivated, and their event code changes are routed
		/// to OnChannelEvent.
		/// </summary>
		private void SetupChannel(Channel channel)
		{
			channel.SetCoreUtils(this);
			channel.EventCode.Changed += OnChannelEvent;
			channel.Deactivate();
		}

		/// <summary>
		/// A DSR timeout or a port write error on a serial channel that is neither in RS-485 mode
		/// nor a modem switches it to RS-485. Other events and other channel types are ignored.
		/// </summary>
		private void OnChannelEvent(object sender, PropertyChangedEventArgs e)
		{
			var channel = e.Property.Object as Channel;
			if (channel == null) { return; }
			var channelEvent = channel.EventCode.Value;
			switch (channelEvent)
			{
				case ChannelEvent.DSRTimeout:
					var serial = channel as SerialChannel;
					if (serial == null) { return; }
					if (serial.IsRS485.Value || serial.Modem.Value) { return; }
					_logger.Info($"Переключаем канал '{channel.Name}' в режим RS-485, так как сигнала DSR - нет");
					serial.IsRS485.Value = true;
					break;
				case ChannelEvent.WriteError:
					var serialChannel = channel as SerialChannel;
					if (serialChannel == null) { return; }
					if (serialChannel.IsRS485.Value || serialChannel.Modem.Value) { return; }
					_logger.Info($"Переключаем канал '{channel.Name}' в режим RS-485, так как возникли ошибки записи в порт");
					serialChannel.IsRS485.Value = true;
					break;
			}
		}

		private IEnumerable<PropertyValue> GetProperty(Serialization.Device serDevice)
		{
			foreach (var p in serDevice.Properties)
			{
				yield return new PropertyValue(p.PropertyType, p.Value);
			}
		}

		/// <summary>
		/// The channel is created first, then each serialized device is imported into it.
		/// </summary>
		private void ImportChannel(Serialization.Channel serChannel)
		{
			var property = GetPropertiesChannel(serChannel).ToList();
			var channel = AddChannel(Dictionary.GetObjectByID(serChannel.DefinitionId), property);
			channel.Name = serChannel.Name;
			AddDevice(channel, serChannel.Devices);
		}

		private void AddDevice(Channel channel, IEnumerable<Serialization.Device> devices)
		{
			foreach (var device in devices)
			{
				ImportDevice(channel, device);
			}
		}
		private IEnumerable<PropertyValue> GetPropertiesChannel(Serialization.Channel channel)
		{
			foreach (var p in channel.Properties)
			{
				yield return new PropertyValue(p.PropertyType, p.Value);
			}
		}

		private string GetNameDevice(Device device)
		{
			return device.Name;
		}

		private int GetDefinitionIdDevice(Device device)
		{
			return device.DeviceDefinition.ID;
		}

		private IEnumerable<Serialization.PropertyDevice> PropertiesDevice(Device device)
		{
			foreach (var p in device.Properties) { yield return PropertyDevice(p); }
		}

		/// <summary>
		/// Saves the value as text together with the full CLR type name of the value, unlike
		/// channel properties, which keep the value object itself.
		/// </summary>
		private Serialization.PropertyDevice PropertyDevice(Property property)
		{
			return new Serialization.PropertyDevice(property.Definition.Name, property.Value.ToString(), property.Definition.Type,
				property.Value.GetType().FullName);
		}

		/// <summary>
		/// Fake parameters are left out of the export.
		/// </summary>
		private IEnumerable<Serialization.ParametrDevice> ParametrsDevice(Device device)
		{
			foreach (var p in device.AllParameters.Where(p => !p.IsFake)) { yield return ParameterDevice(p); }
		}

		private Serialization.ParametrDevice ParameterDevice(Parameter parameter)
		{
			return new Serialization.ParametrDevice(parameter.Address.ClassId, parameter.Address.LogicalName, parameter.Address.Attribute,
				parameter.Value, parameter.TimeStamp);
		}

		private string GetNameChannel(Channel channel)
		{
			return channel.Name;
		}

		private int GetDefinitionIdChannel(Channel channel)
		{
			return channel.Definition.ID;
		}

		private IEnumerable<Serialization.PropertyChannel> PropertiesChanel(Channel channel)
		{
			foreach (var p in channel.Properties) { yield return PropertyChannel(p); }
		}

		private Serialization.PropertyChannel PropertyChannel(Property property)
		{
			return new Serialization.PropertyChannel(property.Value, property.Definition.Type);
		}

		private IEnumerable<Serialization.Device> GetDevicesChannel(IEnumerable<Device> devices)
		{
			foreach (var device in devices) { yield return GetDeviceChannel(device); }
		}

		private Serialization.Device GetDeviceChannel(Device device)
		{
			return new Serialization.Device(GetNameDevice(device), GetDefinitionIdDevice(device), PropertiesDevice(device).ToArray(),
				ParametrsDevice(device).ToArray());
		}

		/// <summary>
		/// Only a core with a running sandbox sets PluginWorkMode to 1. Devices loaded before the
		/// sandbox starts get it later from SetupPluginsWorkMode.
		/// </summary>
		private void SetupPluginWorkMode(IObjectBase deviceAgent)
		{
			if (!RemoteConnection)
			{
				deviceAgent.Set(PropertyType.PluginWorkMode, 1);
			}
		}

		/// <summary>
		/// Results of the set are copied into the device parameters through
		/// OnGetSetCommandCompleted.
		/// </summary>
		private SwiftSetCommand CreateSetCommand(Device device, Action<ISwiftCommand> commandStateHandler, IEnumerable<ParameterAddress> realParameters)
		{
			var command = new SwiftSetCommand(_space, _commandManager, device, commandStateHandler, realParameters);
			command.Completed += OnGetSetCommandCompleted;
			return command;
		}

		private SwiftCommand CreateWriteRelayScheduleCommand(Device device, Action<ISwiftCommand> commandStateHandler)
		{
			return new SwiftWriteRelayScheduleCommand(_space, _commandManager, device, commandStateHandler);
		}

		/// <summary>
		/// Starts the command and returns without waiting.
		/// </summary>
		private void StartConfigSession(Device device)
		{
			var command = new SwiftStartConfigSessionCommand(_space, _commandManager, device);
			command.Run();
		}

		private ISwiftCommand PushReadParameterCommand(Device device, Action<ISwiftCommand> commandStateHandler, HashSet<ParameterAddress> parameters)
		{
			var command = CreateReadParameterCommand(device, commandStateHandler, parameters);
			command.Run();

			return command;
		}

		private SwiftCommandSequence<int> CreateDisconnectRelayCommand(RelayModule relay, Action<ISwiftCommand> commandStateHandler)
		{
			var sequence = new SwiftCommandSequence<int>(relay.Device, commandStateHandler, _commandManager);
			AddDisconnectRelayCommands(sequence, relay, commandStateHandler);
			return sequence;
		}

		/// <summary>
		/// A forced reconnect reads the relay mode and saves it in UserData, sets
		/// CurrentAndSoftLock, reconnects, writes the saved mode back and reads the relay state.
		/// Without force only the reconnect and the read remain. Each step is built when reached
		/// and does nothing on devices without remote switching. For the master relay the states of
		/// all additional relays are read as well.
		/// </summary>
		private void AddReconnectRelayCommands(SwiftCommandSequence<RelayMode> sequence, RelayModule relay, bool forceConnect, Action<ISwiftCommand> commandStateHandler)
		{
			var device = relay.Device;
			if (forceConnect)
			{
				sequence.Add((s, c) =>
				{
						//single relay communicators do not support TU
					if (!device.IsSupportTU()) { return null; }

					var readCommand = CreateReadParameterCommand(device, commandStateHandler, relay.Mode.Address);
					// The mode is saved only when the read completes, so the restore step further
					// on writes back the value read from the device.
					readCommand.Completed += (es, e) => sequence.UserData = relay.Mode.Value;
					return readCommand;
				});

				sequence.Add((s, c) =>
				{
						//single relay communicators do not support TU
					if (!device.IsSupportTU()) { return null; }

					relay.Mode.Value = RelayMode.CurrentAndSoftLock;
					return CreateSetCommand(device, commandStateHandler, new HashSet<ParameterAddress> { relay.Mode.Address });
				});
			}

			sequence.Add((s, c) =>
			{
					//single relay communicators do not support TU
				if (!device.IsSupportTU()) { return null; }

				return new SwiftReconnectRelayCommand(_space, _commandManager, device, relay, commandStateHandler);
			});

			if (forceConnect)
			{
				sequence.Add((s, c) =>
				{
						//single relay communicators do not support TU
					if (!device.IsSupportTU()) { return null; }

					relay.Mode.Value = sequence.UserData;
					return CreateSetCommand(device, commandStateHandler, new HashSet<ParameterAddress> { relay.Mode.Address });
				});
			}

			sequence.Add((s, c) =>
			{
					//single relay communicators do not support TU
				if (!device.IsSupportTU()) { return null; }

				return CreateReadParameterCommand(device, commandStateHandler, relay.IsConnected.Address, relay.ObjectState.Address);

			});
			if (relay == device.PowerManagement.Relays.MasterRelay)
			{
				foreach (var additionalRelay in device.PowerManagement.Relays.AdditionalRelays)
				{
					sequence.Add((s, c) =>
					{
							//single relay communicators do not support TU
						if (!device.IsSupportTU()) { return null; }

						return CreateReadParameterCommand(device, commandStateHandler, additionalRelay.IsConnected.Address,
							additionalRelay.ObjectState.Address);
					});
				}
			}
		}

		/// <summary>
		/// Disconnects, then reads the state back; the master relay also triggers reads of every
		/// additional relay.
		/// </summary>
		private void AddDisconnectRelayCommands(SwiftCommandSequence<int> sequence, RelayModule relay, Action<ISwiftCommand> commandStateHandler)
		{
			var device = relay.Device;
			sequence.Add((s, p) =>
			{
					//single relay communicators do not support TU
				if (!device.IsSupportTU()) { return null; }

				return new SwiftDisconnectRelayCommand(_space, _commandManager, device, relay, commandStateHandler);
			});

			sequence.Add((s, p) =>
			{
				//single relay communicators do not support TU
				if (!device.IsSupportTU()) { return null; }

				return CreateReadParameterCommand(device, commandStateHandler, relay.IsConnected.Address, relay.ObjectState.Address);
			});

			if (relay == device.PowerManagement.Relays.MasterRelay)
			{
				foreach (var additionalRelay in device.PowerManagement.Relays.AdditionalRelays)
				{
					sequence.Add((s, p) =>
					{
						//single relay communicators do not support TU
						if (!device.IsSupportTU()) { return null; }

						return CreateReadParameterCommand(device, commandStateHandler, additionalRelay.IsConnected.Address,
							additionalRelay.ObjectState.Address);
					});
				}
			}
		}

		/// <summary>
		/// The device may change the address set in place before the command is built, so the
		/// command reads the set as tuned.
		/// </summary>
		private SwiftGetCommand CreateReadParameterCommand(Device device, Action<ISwiftCommand> commandStateHandler,
			HashSet<ParameterAddress> parameters)
		{
			TuneReadingList(device, parameters);
			var command = new SwiftGetCommand(_space, _commandManager, device, commandStateHandler, parameters);
			command.Completed += OnGetSetCommandCompleted;
			return command;
		}

		private SwiftGetCommand CreateReadParameterCommand(Device device, Action<ISwiftCommand> commandStateHandler,
			params ParameterAddress[] parameters)
		{
			return CreateReadParameterCommand(device, commandStateHandler, new HashSet<ParameterAddress>(parameters));
		}

		/// <summary>
		/// Being an iterator, nothing is filtered or tuned until it is enumerated, and callers that
		/// take First() stop after the first command yielded. Addresses unknown to the device are
		/// dropped, and the relay schedule entries are taken out of the set and given their own
		/// command ahead of the set command.
		/// </summary>
		private IEnumerable<SwiftCommand> CreateWriteParametersCommands(Device device, Action<ISwiftCommand> commandStateHandler,
			IEnumerable<ParameterAddress> parameters)
		{
			var realParameters = new HashSet<ParameterAddress>(parameters.Where(p => device.Get(p) != null));

			TuneWritingList(device, realParameters);

			if (realParameters.Contains(RelaySchedule.EntriesAddress))
			{
				realParameters.Remove(RelaySchedule.EntriesAddress);
				yield return CreateWriteRelayScheduleCommand(device, commandStateHandler);
			}

			if (realParameters.Any())
			{
				yield return CreateSetCommand(device, commandStateHandler, realParameters);
			}
		}

		private IEnumerable<SwiftCommand> CreateWriteParametersCommands(Device device, Action<ISwiftCommand> commandStateHandler,
			params ParameterAddress[] parameters)
		{
			return CreateWriteParametersCommands(device, commandStateHandler, (IEnumerable<ParameterAddress>)parameters);
		}


		/// <summary>
		/// The address comes from the definition's DLMS specs property and the description from
		/// that same property.
		/// </summary>
		private MeasureParameter CreateMeasureParameter(IObjectDefinition arg)
		{
			var prop = arg.GetProperty(PropertyType.DLMSSpecs);
			var parameterAddress = ParameterFactory.Create(prop.DLMSSpecs());
			var description = prop.Description;
			var parameter = new MeasureParameter(parameterAddress, description);
			return parameter;
		}

		private IEnumerable<IObjectDefinition> GetAllMeasureParametersC04()
		{
			var obj = Dictionary.GetObjectByID((int)ObjectConsts.ObjectDefinitionC04);
			var relations = GetAllRelationMeasureParameters(obj);
			return GetAllRelationMeasureObjectDefinition(relations);
		}

		private IEnumerable<IObjectDefinition> GetAllMeasureParametersC05()
		{
			var obj = Dictionary.GetObjectByID((int)ObjectConsts.ObjectDefinitionC05);
			var relations = GetAllRelationMeasureParameters(obj);
			return GetAllRelationMeasureObjectDefinition(relations);
		}

		private IEnumerable<IObjectDefinition> GetAllMeasureParametersC07()
		{
			var obj = Dictionary.GetObjectByID((int)ObjectConsts.ObjectDefinitionC07);
			var relations = GetAllRelationMeasureParameters(obj);
			return GetAllRelationMeasureObjectDefinition(relations);
		}


		/// <summary>
		/// Takes the child relations of objects whose tags match either of the two tag pairs.
		/// </summary>
		private IEnumerable<IObjectRelation> GetAllRelationMeasureParameters(IObjectDefinition obj)
		{
			return obj.Relations.Where(r => r.Object.CheckTags(new[] { TagID.VELRENIALevel2, TagID.VELRENIAAux }) || r.Object.CheckTags(new[] { TagID.VELRENIALevel2, TagID.VELRENIAEnergy }))
				.SelectMany(r => r.Object.Relations);
		}

		/// <summary>
		/// Keeps child objects tagged for automatic or manual display loops, once each.
		/// </summary>
		private IEnumerable<IObjectDefinition> GetAllRelationMeasureObjectDefinition(IEnumerable<IObjectRelation> rel)
		{
			return rel.Where(r => r.Object.CheckTags(new[] { TagID.MDCLCDAutoLoop }) || r.Object.CheckTags(new[] { TagID.MDCLCDManualLoop })).Select(r => r.Object).Distinct();
		}

		private void TuneReadingList(Device device, HashSet<ParameterAddress> parameters)
		{
			device.TuneReadingList(parameters);
		}

		private void TuneWritingList(Device device, HashSet<ParameterAddress> parameters)
		{
			device.TuneWritingList(parameters);
		}

		/// <summary>
		/// The calendar object goes under the combined calendars container. With nameFromData the
		/// data name is copied to the object; otherwise the object's generated name is copied into
		/// the data.
		/// </summary>
		private TariffCalendar AddTariffCalendar(Valnevia.Data.Tariffs.TariffCalendar calendarData, bool nameFromData)
		{
			var root = _space.Root(ObjectConsts.CombinedTariffCalendarsGeneratorsContainer, false);
			var calendarObj = _logic.Add(root, ObjectConsts.TariffCalendar);
			var calendar = new TariffCalendar(calendarObj);

			if (nameFromData)
			{
				calendar.Name = calendarData.Name;
			}
			else
			{
				calendarData.Name = calendar.Name;
			}

			calendar.Data = calendarData;

			lock (_tariffCalendars)
			{
				_tariffCalendars.Add(calendar);
			}
			if (TariffCalendarAdded != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<TariffCalendar>(calendar), this, ref TariffCalendarAdded);
			}

			return calendar;
		}

		/// <summary>
		/// The sandbox count scales with processors: a setting of 2 on 8 processors gives 16. Once
		/// the sandbox is the command manager, RemoteConnection is false, so plugin work mode is
		/// then set on loaded devices and all channels and devices are deactivated before the
		/// sandbox runs.
		/// </summary>
		private void RunSandbox(IProgress<ProgressStep> progress, CancellationToken cancelation)
		{
			DeactivateChannelsAndDevices();

			var count = Properties.Settings.Default.MaxCountSandboxForLogicProcessor*Environment.ProcessorCount;
			_sandboxConnections = new SandboxConnections(_space, ObjectConsts.RootCommunication, PluginsSearchPath, PluginsLogsPath, count);
			_commandManager = _sandboxConnections;
			_commandManager.CommandsCompleted += OnCommandCompleted;

			progress.Report(new ProgressStep(0, Strings.Properties.Resources.RunningSandbox));

			SetupPluginsWorkMode();
			DeactivateAll();
			_sandboxConnections.Run();
		}

		/// <summary>
		/// An address with class id 7 and attribute 2 goes to the selective set, every other
		/// address to the plain set; addresses the device does not know go to neither.
		/// </summary>
		private static void SeparateParameters(Device device, IEnumerable<ParameterAddress> parameters,
			out HashSet<ParameterAddress> selectiveParameters, out HashSet<ParameterAddress> simpleParameters)
		{
			var realParameters = parameters.Where(p => device.Get(p) != null).ToArray();
			selectiveParameters = new HashSet<ParameterAddress>(realParameters.Where(p => p.ClassId == 7 &&
																						  p.Attribute == 2));
			simpleParameters = new HashSet<ParameterAddress>(realParameters.Where(p => p.ClassId != 7 ||
																					   p.Attribute != 2));
		}

		private void OnCommandCompleted(object sender, CommandCompletedEventArgs e)
		{
		}

		/// <summary>
		/// Runs before the new command is created, so the command check below sees only older
		/// commands. The channel's device switch timeout is reset to its definition default if it
		/// differs. A remote core starts a config session; a local core marks the device online
		/// when its queue is empty.
		/// </summary>
		private void PrepareChannelAndDevice(Device device)
		{
			device.Channel.Activate();

			if (device.Channel.DeviceSwitchTimeout.Value != Convert.ToInt32(device.Channel.DeviceSwitchTimeout.Definition.DefaultValue))
			{
				device.Channel.DeviceSwitchTimeout.Value = Convert.ToInt32(device.Channel.DeviceSwitchTimeout.Definition.DefaultValue);
			}
			device.Activate();
			if (RemoteConnection)
			{
				StartConfigSession(device);
			}

			if (!device.Commands.Any() && !RemoteConnection)
			{
				device.ConnectionOnline.Value = true;
			}
		}

		/// <summary>
		/// Remote cores leave channel and device state alone. Each channel is locked after the
		/// list, the same order used elsewhere.
		/// </summary>
		private void DeactivateAll()
		{
			if (RemoteConnection)
			{
				return;
			}

			lock (_channels)
			{
				foreach (var channel in _channels)
				{
					lock (channel)
					{
						channel.Deactivate();
						foreach (var device in channel.Devices)
						{
							device.Deactivate();
						}
					}
				}
			}
		}

		private void SetupPluginsWorkMode()
		{
			foreach (var channel in _channels)
			{
				foreach (var device in channel.Devices)
				{
					SetupPluginWorkMode(device.Agent);
				}
			}
		}

		private ConfigsDisplay AddConfigsDispaly(Valnevia.Data.Display.ConfigDisplay gridConfig, bool nameFromData)
		{
			var root = _space.Root(ObjectConsts.CombinedDisplayConfigsGeneratorsContainer, false);
			var configObj = _logic.Add(root, ObjectConsts.ConfigsDisplay);
			var config = new ConfigsDisplay(configObj);
			if (nameFromData)
			{
				config.Name = gridConfig.Name;
			}
			else
			{
				gridConfig.Name = config.Name;
			}

			config.Data = gridConfig;

			lock (_displayConfigs)
			{
				_displayConfigs.Add(config);
			}
			if (DisplayConfigsAdded != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<ConfigsDisplay>(config), this, ref DisplayConfigsAdded);
			}
			return config;
		}

		/// <summary>
		/// Each result is matched to a parameter by address; a missing parameter is logged and
		/// skipped, and a failing update is logged so the other results are still applied.
		/// </summary>
		private void OnGetSetCommandCompleted(object sender, TypedEventArgs<SwiftCommand> e)
		{
			SwiftGetSetCommandBase command = (SwiftGetSetCommandBase)e.Source;
			var device = command.Device;
			foreach (var result in command.Results)
			{
				var parameter = device.Get(result.Address);
				if (parameter == null)
				{
					_logger.Error($"Не найден параметр с адресом {result.Address}");
					continue;
				}
				try
				{
					parameter.SetGetOrSetResult(result);
					continue;
				}
				catch (Exception ex)
				{
					_logger.Error(ex);
				}
			}
		}

		/// <summary>
		/// Same handling as get and set results, but values go through the selective-result path of
		/// the parameter.
		/// </summary>
		private void OnSelectiveGetCommandCompleted(object sender, TypedEventArgs<SwiftCommand> e)
		{
			SwiftSelectiveGetCommand command = (SwiftSelectiveGetCommand)e.Source;
			var device = command.Device;
			foreach (var result in command.Results)
			{
				var parameter = device.Get(result.Address);
				if (parameter == null)
				{
					_logger.Error($"Не найден параметр с адресом {result.Address}");
					continue;
				}
				try
				{
					parameter.SetSelectiveGetResult(result);
					continue;
				}
				catch (Exception ex)
				{
					_logger.Error(ex);
				}
			}
		}

		/// <summary>
		/// Remote cores never deactivate devices here.
		/// </summary>
		private void DeactivateIfNoMoreCommands(Device device)
		{
			if (RemoteConnection) { return; }

			if (!device.Commands.Any())
			{
				device.Deactivate();
			}
		}

		private void OnUpdateFirmwareCompleted(object sender, TypedEventArgs<SwiftCommand> e)
		{
		}

		/// <summary>
		/// Unlike DeactivateAll, this clears each channel's Enabled value instead of calling
		/// Deactivate on it.
		/// </summary>
		private void DeactivateChannelsAndDevices()
		{
			if (RemoteConnection) { return; }

			lock (_channels)
			{
				foreach (var channel in _channels)
				{
					channel.Enabled.Value = false;
					lock (channel)
					{
						foreach (var device in channel.Devices)
						{
							device.Deactivate();
						}
					}
				}
			}
		}



		#endregion

		/// <summary>
		/// Called by channels and devices that received this instance through SetCoreUtils; the
		/// event is raised only when it has handlers.
		/// </summary>
		void ISwiftCoreUtils.NotifyParameterChanged(Parameter parameter)
		{
			if (ParameterChanged != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<Parameter>(parameter), this, ref ParameterChanged);
			}
		}

		void ISwiftCoreUtils.NotifyPropertyChanged(Property property)
		{
			if (PropertyChanged != null)
			{
				EventArgExtensions.Raise(new TypedEventArgs<Property>(property), this, ref PropertyChanged);
			}
		}


		/// <summary>
		/// Fetched from the space once and cached; the call does not create the root.
		/// </summary>
		private IObjectBase CommunicationRoot => _communicationRoot ?? (_communicationRoot = _space.Root(ObjectConsts.RootCommunication, false));

		/// <summary>
		/// Registers three problem detectors and five solutions; the detectors that receive this
		/// instance can read the model through it.
		/// </summary>
		private IDiagnosticsService CreateDiagnostics()
		{
			var diagService = new DiagnosticsService(this);
			diagService.AddDetector(new DeviceInterfacesProblemDetector(this));
			diagService.AddDetector(new AccountingProblemDetector(this));
			diagService.AddDetector(new PowerManagementProblemDetector());

			diagService.AddSolution(new ParameterNotSameInChannelSimpleSolution());
			diagService.AddSolution(new PlcNetSizeWithoutReserveSolution());
			diagService.AddSolution(new AccountingProblemsSolution());
			diagService.AddSolution(new InterfaceTurnedOffSolution());
			diagService.AddSolution(new PowerManagementProblemsSolution());

			return diagService;
		}
	}
}
