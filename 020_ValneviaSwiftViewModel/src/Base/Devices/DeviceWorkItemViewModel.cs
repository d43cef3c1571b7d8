using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;
using Valnevia.Swift.ViewModel.Base.Property;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of one device model: its parameter groups, built over the model's template
    /// device, filled with the values of the selected devices of that model.
    /// </summary>
    public abstract class DeviceWorkItemViewModel : ViewModelBase
    {
        private readonly List<Device> _devices = new List<Device>();
        private readonly List<ParametersGroupViewModel> _groups = new List<ParametersGroupViewModel>();

        protected DeviceWorkItemViewModel(Device template, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
        {
            Template = template ?? throw new ArgumentNullException(nameof(template));
            CommunicationSettings = new DevicePropertyViewModel(template.ShortTypeName);
            Search = new SearchViewModel();
        }

        protected Device Template { get; }

        /// <summary>
        /// Connection settings of the selected device.
        /// </summary>
        public DevicePropertyViewModel CommunicationSettings { get; }

        /// <summary>
        /// Groups of parameters of the model.
        /// </summary>
        public IEnumerable<ParametersGroupViewModel> GroupsParameters => _groups;

        /// <summary>
        /// Search over the groups by their names ('!' key).
        /// </summary>
        public SearchViewModel Search { get; }

        /// <summary>
        /// Selected devices of this model.
        /// </summary>
        public IEnumerable<Device> Devices => _devices;

        /// <summary>
        /// The model is shown while some of its devices are selected.
        /// </summary>
        public bool IsVisible => _devices.Count > 0;

        /// <summary>
        /// Adds the groups of the model; called once by each model's constructor.
        /// </summary>
        protected void AddGroups(params ParametersGroupViewModel[] groups)
        {
            _groups.AddRange(groups);
            Search.Init('!', _groups.Select(g => new SearchField(g, g.Name, SearchPosition.Contains)), true);
        }

        internal void AddDevices(IEnumerable<Device> devices)
        {
            var added = devices.Where(d => d.Definition.ID == Template.Definition.ID && !_devices.Contains(d)).ToArray();
            if (added.Length == 0)
                return;
            _devices.AddRange(added);
            foreach (var group in _groups)
                group.AddDevices(added);
            RaisePropertyChanged(nameof(IsVisible));
        }

        internal void RemoveDevices(IEnumerable<Device> devices)
        {
            var removed = devices.Where(_devices.Contains).ToArray();
            if (removed.Length == 0)
                return;
            foreach (var device in removed)
                _devices.Remove(device);
            foreach (var group in _groups)
                group.RemoveDevices(removed);
            RaisePropertyChanged(nameof(IsVisible));
        }

        /// <summary>
        /// Shows the values of the selected devices in every group.
        /// </summary>
        internal void CalculateValueInAll()
        {
            CommunicationSettings.Device = _devices.Count == 1 ? _devices[0] : null;
            foreach (var group in _groups)
                group.CalculateValueInAll();
        }

        public override void Cleanup()
        {
            foreach (var group in _groups)
                group.Cleanup();
            base.Cleanup();
        }
    }
}
