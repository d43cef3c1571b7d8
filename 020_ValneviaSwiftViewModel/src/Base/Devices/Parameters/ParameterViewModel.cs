/*
 * Wraps one model Parameter and forwards reads, and writes of Value, to it. The model's Changed
 * event is turned into PropertyChanged for value, time stamp, state, message and tooltip, and then
 * a plain ValueChanged event. The subscription made in the constructor stays until Cleanup removes
 * it. The typed subclass adds TypedValue and raises it before the base notifications; the
 * extension method is a shorthand for creating it. Because it covers a single device, ExistsInAll,
 * SameInAll and IsVisible are constant true.
 */
using System;
using GalaSoft.MvvmLight;
using Grid;
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters
{
    /// <summary>
    /// One parameter of one device as the work tabs show it: its value, time and state, refreshed
    /// whenever the model changes the parameter.
    /// </summary>
    public class ParameterViewModel : ViewModelBase, IParameterStateViewModel
    {
        private readonly Parameter _parameter;
        private bool _isSelected;

        internal ParameterViewModel(Parameter parameter)
        {
            _parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            // The model keeps a reference to this view model through the handler until Cleanup
            // detaches it.
            _parameter.Changed += OnParameterChanged;
        }

        public override void Cleanup()
        {
            _parameter.Changed -= OnParameterChanged;
            base.Cleanup();
        }

        public ParameterAddress ParameterAddress => _parameter.Address;

        public object Value
        {
            get => _parameter.Value;
            // No notification is raised here; it comes back through the model's Changed event if
            // the model raises it.
            set => _parameter.Value = value;
        }

        public DateTime TimeStamp => _parameter.TimeStamp;

        public string Name => _parameter.Name;

        /// <summary>
        /// An empty string when the definition has no unit, so NameWithUnits gives just the name;
        /// with name "Level" and unit "V" it gives "Level, V".
        /// </summary>
        public string Units => _parameter.Definition.Unit?.Name ?? string.Empty;

        public string NameWithUnits => string.IsNullOrEmpty(Units) ? Name : $"{Name}, {Units}";

        /// <summary>
        /// The error message is shown only for a bad value; otherwise the tooltip is the name.
        /// </summary>
        public string ToolTip => IsBadValue ? _parameter.ErrorMessage : Name;

        public string Message => _parameter.ErrorMessage;

        public bool HasErrors => false;

        public bool ExistsInAll => true;

        public bool SameInAll => true;

        public bool IsBadValue => _parameter.IsBadValue;

        /// <summary>
        /// Derived only from the parameter's definition, not from its current value or state.
        /// </summary>
        public bool IsReadOnly => !_parameter.Definition.IsWriteableValue();

        public bool IsUncertainValue => _parameter.IsUncertainValue;

        public bool IsUserValue => _parameter.IsUserValue;

        public bool IsVisible => true;

        public bool IsSelected
        {
            get => _isSelected;
            // MvvmLight's Set raises PropertyChanged only when the value actually differs.
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Precedence is Error, then Edited, then Unknown, then None; for example, a value that is
        /// both user-entered and bad shows Error.
        /// </summary>
        public InfoStateEnum State => IsBadValue ? InfoStateEnum.Error : IsUserValue ? InfoStateEnum.Edited : IsUncertainValue ? InfoStateEnum.Unknown : InfoStateEnum.None;

        public event EventHandler ValueChanged;

        protected virtual void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(TimeStamp));
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged(nameof(Message));
            RaisePropertyChanged(nameof(ToolTip));
            // Raised after all property notifications, so handlers see the refreshed values.
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A parameter of one device with its typed value.
    /// </summary>
    public class TypedParameterViewModel<T> : ParameterViewModel
    {
        private readonly TypedParameter<T> _parameter;

        internal TypedParameterViewModel(TypedParameter<T> parameter) : base(parameter)
        {
            // The same object the base holds, kept typed so TypedValue reads it without a cast.
            _parameter = parameter;
        }

        public T TypedValue => _parameter.Value;

        protected override void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(TypedValue));
            base.OnParameterChanged(sender, e);
        }
    }

    internal static class ParameterViewModelExtensions
    {
        internal static TypedParameterViewModel<T> CreateTypedParameter<T>(this TypedParameter<T> parameter) =>
            new TypedParameterViewModel<T>(parameter);
    }
}
