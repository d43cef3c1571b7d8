using System;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters
{
    /// <summary>
    /// One row of the configuration made of several aggregated parameters (a calendar of three
    /// profiles, a packed word shown as fields): its state is the state of its parts.
    /// </summary>
    public class CompositedParameterViewModel : ViewModelBase, IParameterStateViewModel
    {
        private readonly BaseAggregatedTypedParameterViewModel[] _parameters;

        internal CompositedParameterViewModel(string name, string units, params BaseAggregatedTypedParameterViewModel[] parameters)
        {
            _parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
            Name = name;
            Units = units ?? string.Empty;
            foreach (var parameter in _parameters)
                parameter.PropertyChanged += OnPartChanged;
        }

        internal CompositedParameterViewModel(BaseAggregatedTypedParameterViewModel parameter)
            : this(parameter.Name, parameter.Units, parameter)
        {
        }

        public override void Cleanup()
        {
            foreach (var parameter in _parameters)
                parameter.PropertyChanged -= OnPartChanged;
            base.Cleanup();
        }

        public string Name { get; }

        public string Units { get; }

        public string NameWithUnits => string.IsNullOrEmpty(Units) ? Name : $"{Name}, {Units}";

        public string Message => _parameters.Select(p => p.Message).FirstOrDefault(m => !string.IsNullOrEmpty(m)) ?? string.Empty;

        public string ToolTip => string.IsNullOrEmpty(Message) ? Name : Message;

        public bool HasErrors => _parameters.Any(p => p.HasErrors);

        public bool ExistsInAll => _parameters.All(p => p.ExistsInAll);

        public bool SameInAll => _parameters.All(p => p.SameInAll);

        public bool IsBadValue => _parameters.Any(p => p.IsBadValue);

        public bool IsReadOnly => _parameters.All(p => p.IsReadOnly);

        public bool IsUncertainValue => _parameters.Any(p => p.IsUncertainValue);

        public bool IsUserValue => _parameters.Any(p => p.IsUserValue);

        public bool IsVisible => _parameters.Any(p => p.IsVisible);

        /// <summary>Selecting the row selects each of its parts.</summary>
        public bool IsSelected
        {
            get => _parameters.All(p => p.IsSelected);
            set
            {
                foreach (var parameter in _parameters)
                    parameter.IsSelected = value;
            }
        }

        private void OnPartChanged(object sender, PropertyChangedEventArgs e)
        {
            // The row's own members read the parts, so a part's change is a change of the same name here.
            RaisePropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(State) || e.PropertyName == nameof(Message))
                RaisePropertyChanged(nameof(ToolTip));
        }

        public Valnevia.Controls.Smart.ViewModel.InfoStateEnum State =>
            _parameters.Select(p => p.State).OrderBy(StateOrder).FirstOrDefault();

        /// <summary>The most important state of the parts is shown: error first.</summary>
        private static int StateOrder(Valnevia.Controls.Smart.ViewModel.InfoStateEnum state) =>
            state == Valnevia.Controls.Smart.ViewModel.InfoStateEnum.None ? int.MaxValue : (int)state;
    }
}
