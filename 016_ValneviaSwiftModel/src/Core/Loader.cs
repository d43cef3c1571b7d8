/*
 * Builds the communication model from the address space: channels with their devices, then tariff
 * calendars, display configurations and year schedules, each read from its own root and wrapped in
 * a model object. Load is the entry point; it reports progress through the shared IProgress and
 * checks the shared cancellation token before each root and each item. Channels are produced by an
 * iterator, so their loading runs only when the caller enumerates LoadResult.Channels, including
 * device creation and the adding of missing configuration objects through the right logic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Grid;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Display;
using Valnevia.Swift.Strings.Properties;
using ChannelObject = Valnevia.Swift.Model.Objects.Channel;

namespace Valnevia.Swift.Model.Core
{
    internal class Loader
    {
        #region Construction

        /// <summary>
        /// Null space, logic or progress throw, and the token is stored as given. Every
        /// construction also initializes HopeToDevice from a file under the folder of the executing
        /// assembly, with the folder and file names taken from settings.
        /// </summary>
        public Loader(IAddressSpace space, IRightLogic logic, IProgress<ProgressStep> progress, CancellationToken cancelation)
        {
            _space = space ?? throw new ArgumentNullException(nameof(space));
            _logic = logic ?? throw new ArgumentNullException(nameof(logic));
            _progress = progress ?? throw new ArgumentNullException(nameof(progress));
            _cancelation = cancelation;

            VELRENIA.Model.HopeToDevice.Init(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Properties.Settings.Default.DictionariesFolder, Properties.Settings.Default.HopeToDeviceCodeXml));
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null channelId loads every supported channel, while a value restricts loading to that
        /// single channel. Each loader gets a start value and a divider; with divider 4 the
        /// channels' reports run from 0.5 up to just below 0.75.
        /// </summary>
        public LoadResult Load(int? channelId)
        {
            _cancelation.ThrowIfCancellationRequested();
            IObjectBase root = _space.Root(ObjectConsts.CommunicationsRoot);
            if(root == null)
                throw new SwiftException(Resources.CommunicationRootNotFound);

            // Returns a lazy sequence, so nothing under the communications root is read here. Each
            // enumeration repeats the work and builds new channel objects.
            IEnumerable<ChannelObject> channels = LoadChannels(root, channelId, 0.5, 4);
            IEnumerable<TariffCalendar> tariffs = LoadTariffCalendars(0.75, 4);
            IEnumerable<ConfigsDisplay> displayConfigs = LoadDisplayConfigs(1, 4);
            IEnumerable<ScheduleObject> yearSchedules = LoadYearSchedules(1.25, 4);
            return new LoadResult(channels, tariffs, displayConfigs, yearSchedules);
        }

        /// <summary>
        /// Considers each object definition that the device's definition relates to and that
        /// carries the config tag. It adds an instance under the device unless a composition child
        /// with the same definition ID already exists, so definitions already present get nothing
        /// new. Throws SwiftException if the agent has no device.
        /// </summary>
        internal static void CheckAndCreateConfigObjects(IObjectBase agent, IRightLogic logic)
        {
            IObjectBase device = agent.DeviceForAgent();
            if (device == null)
                throw new SwiftException(string.Format(Resources.AgentWithOutDeviceError, agent.Name));

            IEnumerable<IObjectDefinition> configObjectDefinitions = from r in device.Definition.Relations
                                                                     where r.Object.CheckTag(SwiftTags.ValneviaConfigObjectTag)
                                                                     select r.Object;

            foreach (IObjectDefinition configObject in configObjectDefinitions)
            {
                if(!device.Children(Relation.Composition).Any(c => c.Definition.ID == configObject.ID))
                    logic.AddObject(device, configObject, -1); // указание -1 как порядкового номера вынудит систему добавить объект в позицию по умолчанию к оканчанию всех объектов данного типа
            }
        }

        #endregion

        #region Private

        private IEnumerable<ScheduleObject> LoadYearSchedules(double startPercent, double percentDivider)
        {
            _cancelation.ThrowIfCancellationRequested();
            List<ScheduleObject> list = new List<ScheduleObject>();
            IObjectBase schedulesRoot = _space.Root(ObjectConsts.YearSchedulesRoot);

            // A missing root and a root without children both yield an empty list rather than an
            // error; the display and tariff loaders follow the same rule.
            if (schedulesRoot == null || !schedulesRoot.Children().Any())
                return list;

            IObjectBase[] schedules = (from c in schedulesRoot.ChildrenOfType(ObjectConsts.YearScheduleSour2)
                                       select c).ToArray();
            for (int i = 0; i < schedules.Length; i++)
            {
                _cancelation.ThrowIfCancellationRequested();
                IObjectBase schedule = schedules[i];
                // Progress here is startPercent plus the item's share of the list, i divided by
                // the length, without the divider.
                _progress.Report(new ProgressStep(startPercent + i / (double)schedules.Length, string.Format(Resources.LoadingYearSchedule, schedule.Name)));
                ScheduleObject item = new ScheduleObject(schedule);
                list.Add(item);
            }

            return list;
        }
        private IEnumerable<ConfigsDisplay> LoadDisplayConfigs(double startPercent, double percentDivider)
        {
            _cancelation.ThrowIfCancellationRequested();
            List<ConfigsDisplay> list = new List<ConfigsDisplay>();
            IObjectBase configsRoot = _space.Root(ObjectConsts.DisplayConfigsRoot);

            if (configsRoot == null || !configsRoot.Children().Any())
                return list;

            IObjectBase[] configs = (from c in configsRoot.ChildrenOfType(ObjectConsts.DisplayConfigsSource)
                                     select c).ToArray();
            for (int i = 0; i < configs.Length; i++)
            {
                _cancelation.ThrowIfCancellationRequested();
                IObjectBase calendarDef = configs[i];
                _progress.Report(new ProgressStep(startPercent + i / (double)configs.Length, string.Format(Resources.LoadingTariffCalendar, calendarDef.Name)));
                ConfigsDisplay item = new ConfigsDisplay(calendarDef);
                list.Add(item);
            }

            return list;
        }
        private IEnumerable<TariffCalendar> LoadTariffCalendars(double startPercent, double percentDivider)
        {
            _cancelation.ThrowIfCancellationRequested();
            List<TariffCalendar> list = new List<TariffCalendar>();
            IObjectBase calendarsRoot = _space.Root(ObjectConsts.TariffCalendarsRoot);

            if (calendarsRoot == null || !calendarsRoot.Children().Any())
                return list;

            IObjectBase[] tariffCalendarsDefinition = (from c in calendarsRoot.ChildrenOfType(ObjectConsts.TariffCalendarSource)
                                                       select c).ToArray();
            for (int i = 0; i < tariffCalendarsDefinition.Length; i++)
            {
                _cancelation.ThrowIfCancellationRequested();
                IObjectBase calendarDef = tariffCalendarsDefinition[i];
                _progress.Report(new ProgressStep(startPercent + i / (double)tariffCalendarsDefinition.Length, string.Format(Resources.LoadingTariffCalendar, calendarDef.Name)));
                TariffCalendar item = new TariffCalendar(calendarDef);
                list.Add(item);
            }

            return list;
        }
        private IEnumerable<ChannelObject> LoadChannels(IObjectBase communicationRoot, int? channelId, double startPercent, double percentDivider)
        {
            // Channels are the targets of the root's links whose definition the factory supports;
            // links to other objects are ignored.
            IObjectBase[] srcChannels = (from l in communicationRoot.AllLinks where Factory.IsSupportedChannel(l.To) select l.To).ToArray();
            if (channelId != null)
                srcChannels = new[] { srcChannels.First(c => c.Id == channelId.Value) };
            _cancelation.ThrowIfCancellationRequested();
            // Each channel's share of progress: with 2 channels and divider 4 the weight is 1/2/4
            // = 0.125, so channel 0 reports 0.5 and channel 1 reports 0.625.
            double weight = 1 / (double)srcChannels.Length / percentDivider;
            for (int i = 0; i < srcChannels.Length; i++)
            {
                _cancelation.ThrowIfCancellationRequested();
                IObjectBase srcChannel = srcChannels[i];
                double p = i / (double)srcChannels.Length;
                _progress.Report(new ProgressStep(startPercent + p / percentDivider, string.Format(Resources.LoadingChannelObject, srcChannel.Name)));
                yield return LoadChannel(srcChannel, startPercent + p / percentDivider, weight);
            }
        }
        private ChannelObject LoadChannel(IObjectBase srcChannel, double percent, double stepWeight)
        {
            ChannelObject channel = Factory.CreateChannel(srcChannel);

            // Devices are the supported targets of the channel's own links, read after the channel
            // object is created.
            IObjectBase[] devices = (srcChannel.AllLinks.Where(l => Factory.IsSupportedDevice(l.To))
                                                 .Select(l => l.To)).ToArray();

            // Splits the channel's share among its devices: weight 0.125 over 3 devices gives
            // about 0.0417 each, so the devices report 0.5, 0.5417 and 0.5833.
            double dWeight = stepWeight / devices.Length;
            for (int i = 0; i < devices.Length; i++)
            {
                _cancelation.ThrowIfCancellationRequested();
                IObjectBase srcDevice = devices[i];
                _progress.Report(new ProgressStep(percent, string.Format(Resources.LoadingDeviceObject, srcChannel.Name, srcDevice.Name)));
                // Missing configuration objects are added to the address space before the device
                // model is created from the agent.
                CheckAndCreateConfigObjects(srcDevice, _logic);
                channel.AddDevice(Factory.CreateDevice(srcDevice, channel));
                percent += dWeight;
            }

            return channel;
        }

        #endregion

        #region Fields

        private readonly CancellationToken _cancelation;

        private readonly IProgress<ProgressStep> _progress;

        private readonly IAddressSpace _space;
        private readonly IRightLogic _logic;

        #endregion
    }
}
