/*
 * Holds a configuration group's aggregated parameters in creation order. Derived groups create
 * them in their constructors through the Create methods, which route through Add to hook selection
 * and pass the current device list, and then may tie them together with LinkParameters. Device
 * additions and removals flow from this group to every parameter. Selection feeds both the
 * tri-state IsSelectedGroup and the links, and every read, write, default and undo query works
 * only on Selected(), the selected and visible parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters
{
    /// <summary>
    /// A group of the device configuration (interfaces, thresholds, tariffs ...): its aggregated
    /// parameters over the selected devices, their selection, and what the configuration's read,
    /// write, default and undo act on.
    /// </summary>
    public class ParametersGroupViewModel : ViewModelBase, ISearchField
    {
        /// <summary>
        /// Insertion order here is the creation order used by derived constructors.
        /// </summary>
        private readonly ObservableCollection<BaseAggregatedTypedParameterViewModel> _parameters =
            new ObservableCollection<BaseAggregatedTypedParameterViewModel>();
        /// <summary>
        /// Each array is one link group; a parameter may belong to several.
        /// </summary>
        private readonly List<BaseAggregatedTypedParameterViewModel[]> _links = new List<BaseAggregatedTypedParameterViewModel[]>();
        private string _name;
        private bool _isVisible = true;
        private bool _isExpanded;

        internal ParametersGroupViewModel(CommandsViewModel commands, MainViewModel mainvm)
        {
        }

        public override void Cleanup()
        {
            // Detaches the selection handler before cleaning each parameter.
            foreach (var parameter in _parameters)
            {
                parameter.SelectionChanged -= OnSelectionChanged;
                parameter.Cleanup();
            }
            base.Cleanup();
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public IEnumerable<BaseAggregatedTypedParameterViewModel> Parameters => _parameters;

        public bool IsVisible
        {
            get => _isVisible;
            set => Set(ref _isVisible, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        /// <summary>True when all its shown parameters are selected, false when none, null when some.</summary>
        public bool? IsSelectedGroup
        {
            get
            {
                // Only parameters that are visible and exist in every device count; three shown
                // with two selected gives null.
                var shown = _parameters.Where(p => p.IsVisible && p.ExistsInAll).ToArray();
                if (shown.Length == 0 || shown.All(p => !p.IsSelected))
                    return false;
                return shown.All(p => p.IsSelected) ? true : (bool?)null;
            }
            set
            {
                // Both false and null clear the selection. Visible parameters missing from some
                // devices are set too, although the getter ignores them.
                foreach (var parameter in _parameters.Where(p => p.IsVisible))
                    parameter.IsSelected = value == true;
            }
        }

        /// <summary>
        /// Some or all selected both count as selected for the search field.
        /// </summary>
        bool ISearchField.IsSelected => IsSelectedGroup != false;

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        /// <summary>The devices the group shows now.</summary>
        internal IEnumerable<Device> Devices { get; private set; } = Array.Empty<Device>();

        internal virtual void AddDevices(IEnumerable<Device> devices)
        {
            // Distinct keeps the group's own list free of repeats, while each parameter receives
            // the devices exactly as passed.
            Devices = Devices.Concat(devices).Distinct().ToArray();
            foreach (var parameter in _parameters)
                parameter.AddDevices(devices);
        }

        internal virtual void RemoveDevices(IEnumerable<Device> devices)
        {
            // Except removes every listed device and also drops any repeats left in the list.
            Devices = Devices.Except(devices).ToArray();
            foreach (var parameter in _parameters)
                parameter.RemoveDevices(devices);
        }

        internal void CalculateValueInAll()
        {
            foreach (var parameter in _parameters)
                parameter.CalculateValueInAll();
            // Recalculation can change ExistsInAll, and with it which parameters the tri-state
            // counts.
            RaisePropertyChanged(nameof(IsSelectedGroup));
        }

        internal bool SelectedParametersHasErrors() =>
            Selected().Any(p => p.HasErrors || p.HasStateError);

        internal bool CanReadParametersAction() => GetListParametersAddressForRead().Any();

        internal IEnumerable<ParameterAddress> GetListParametersAddressForRead() =>
            Selected().Where(p => p.CanRead).Select(p => p.GetParameterAddress());

        /// <summary>Selected parameters with a value entered and not yet written, with those linked to them.</summary>
        internal IEnumerable<ParameterAddress> GetParametersForWrite()
        {
            // Only edited, writable selected parameters start the set. Any link holding one of
            // them then adds all its members, even unselected or read-only ones. A link listed
            // later can be pulled in by a member added from an earlier link; for example, edited A
            // with links {A,B} then {B,C} yields A, B and C.
            var changed = Selected().Where(p => p.IsUserValue && !p.IsReadOnly).ToList();
            foreach (var link in _links.Where(l => l.Any(changed.Contains)))
                changed.AddRange(link.Where(p => !changed.Contains(p)));
            return changed.Select(p => p.GetParameterAddress());
        }

        /// <summary>
        /// Every selected writable parameter, not just the edited ones.
        /// </summary>
        internal IEnumerable<BaseAggregatedTypedParameterViewModel> GetListParametersValueForReWrite() =>
            Selected().Where(p => !p.IsReadOnly);

        internal void SetDefaultValueAction()
        {
            foreach (var parameter in Selected().Where(p => !p.IsReadOnly))
                parameter.SetDefaultValue();
        }

        internal bool CanSetDefaultValueAction() => Selected().Any(p => !p.IsReadOnly);

        /// <summary>
        /// Errors alone also make undo possible, even without an entered value.
        /// </summary>
        internal bool CanUndoChanges() => Selected().Any(p => p.IsUserValue || p.HasErrors);

        protected AggregatedTypedParameterViewModel<T> CreateAggregatedTypedParameter<T>(TypedParameter<T> parameter, string name = null) =>
            Add(new AggregatedTypedParameterViewModel<T>(parameter, name));

        protected AggregatedEncodedParameterViewModel<TEncoded, TDecoded> CreateAggregatedEncodedParameter<TEncoded, TDecoded>(
            EncodedParameter<TEncoded, TDecoded> parameter, string name) =>
            Add(new AggregatedEncodedParameterViewModel<TEncoded, TDecoded>(parameter, name));

        /// <summary>Parameters that go to the device together: selecting or writing one takes the others along.</summary>
        protected void LinkParameters(params BaseAggregatedTypedParameterViewModel[] parameters)
        {
            // The array is stored as given, with no check for duplicates or membership.
            _links.Add(parameters);
        }

        private T Add<T>(T parameter) where T : BaseAggregatedTypedParameterViewModel
        {
            parameter.SelectionChanged += OnSelectionChanged;
            // The device list at creation time, which is still empty while a derived constructor
            // runs.
            parameter.AddDevices(Devices);
            _parameters.Add(parameter);
            return parameter;
        }

        private IEnumerable<BaseAggregatedTypedParameterViewModel> Selected() =>
            _parameters.Where(p => p.IsSelected && p.IsVisible);

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The sender must be one of this group's parameters, or the cast throws.
            var parameter = (BaseAggregatedTypedParameterViewModel)sender;
            foreach (var link in _links.Where(l => l.Contains(parameter)))
                foreach (var linked in link)
                    linked.IsSelected = parameter.IsSelected;
            // Raised after link propagation so the group state reflects the linked members too.
            RaisePropertyChanged(nameof(IsSelectedGroup));
        }
    }
}
