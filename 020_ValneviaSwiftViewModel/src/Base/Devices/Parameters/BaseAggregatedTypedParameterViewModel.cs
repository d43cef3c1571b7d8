using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Services.Space;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters
{
    /// <summary>
    /// One parameter of the device configuration, shown for all selected devices at once: the
    /// template device's parameter gives its address and definition, the selected devices' own
    /// parameters of that address hold the values. A value the user enters is checked against the
    /// definition and, when valid, set on every device (as a user value, to be written).
    /// </summary>
    public abstract class BaseAggregatedTypedParameterViewModel : ViewModelBase, IParameterStateViewModel, ISearchField
    {
        private readonly Parameter _template;
        private readonly string _name;
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private int _devicesCount;
        private bool _isSelected;
        private bool _isVisible = true;
        private string _validationError;
        private (string Message, InfoStateEnum State)? _stateSet;
        private object _shownValue;

        protected BaseAggregatedTypedParameterViewModel(Parameter template, string name)
        {
            _template = template ?? throw new ArgumentNullException(nameof(template));
            _name = name;
        }

        public override void Cleanup()
        {
            foreach (var parameter in _parameters)
                parameter.Changed -= OnParameterChanged;
            _parameters.Clear();
            base.Cleanup();
        }

        /// <summary>The value shown: that of the first device (see SameInAll); setting it sets all devices.</summary>
        public object Value
        {
            get => _parameters.Count == 0 ? null : GetValue(_parameters[0]);
            set
            {
                // The devices' change runs the view's checks, which may set a state that then stays.
                _stateSet = null;
                _validationError = null;
                if (!TrySetValue(value, out var error))
                    _validationError = error;
                ShowState();
            }
        }

        public string Name => _name ?? _template.Name;

        public string Units => _template.Definition.Unit?.Name ?? string.Empty;

        public string NameWithUnits => string.IsNullOrEmpty(Units) ? Name : $"{Name}, {Units}";

        public string ToolTip => string.IsNullOrEmpty(Message) ? Name : Message;

        public string Message { get; private set; }

        public InfoStateEnum State { get; private set; }

        /// <summary>The value entered last was refused (out of range, invalid).</summary>
        public bool HasErrors => _validationError != null;

        public bool ExistsInAll => _devicesCount > 0 && _parameters.Count == _devicesCount;

        public bool SameInAll => _parameters.Select(GetValue).Distinct(ValueComparer.Instance).Count() <= 1;

        public bool IsBadValue => _parameters.Any(p => p.IsBadValue);

        public bool IsReadOnly => !_template.Definition.IsWriteableValue();

        public bool IsUncertainValue => _parameters.Any(p => p.IsUncertainValue) || !SameInAll;

        public bool IsUserValue => _parameters.Any(p => p.IsUserValue);

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            private set => Set(ref _isVisible, value);
        }

        /// <summary>Raised when a device's parameter changes (read, written, entered).</summary>
        public event EventHandler ValueChanged;

        internal event EventHandler SelectionChanged;

        /// <summary>A state set by a check of the view (SetState) that is an error.</summary>
        internal bool HasStateError => _stateSet?.State == InfoStateEnum.Error;

        internal bool CanRead => !_template.IsNotForGet && !_template.IsFake;

        internal IEnumerable<Parameter> Parameters => _parameters;

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        public ParameterAddress GetParameterAddress() => _template.Address;

        /// <summary>The first selected device that has the parameter, else the template's.</summary>
        public Device GetDevice() => _parameters.Count == 0 ? _template.Device : _parameters[0].Device;

        /// <summary>Shows a state found by a check of the view until the value or the devices change.</summary>
        public void SetState(string message, InfoStateEnum state)
        {
            _stateSet = (message, state);
            ShowState();
        }

        /// <summary>Shows the state of the devices' values again, ending one a check has set.</summary>
        public void RecalculateState()
        {
            _stateSet = null;
            ShowState();
        }

        private void ShowState()
        {
            if (_stateSet != null)
            {
                (Message, State) = _stateSet.Value;
            }
            else if (HasErrors)
            {
                Message = _validationError;
                State = InfoStateEnum.Error;
            }
            else if (IsBadValue)
            {
                Message = _parameters.First(p => p.IsBadValue).ErrorMessage;
                State = InfoStateEnum.Error;
            }
            else if (IsUserValue)
            {
                Message = string.Empty;
                State = InfoStateEnum.Edited;
            }
            else if (IsUncertainValue)
            {
                Message = string.Empty;
                State = InfoStateEnum.Unknown;
            }
            else
            {
                Message = string.Empty;
                State = InfoStateEnum.None;
            }
            RaiseStateChanged();
        }

        internal void AddDevices(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                _devicesCount++;
                var parameter = device.Get(GetParameterAddress());
                if (parameter == null || _parameters.Contains(parameter))
                    continue;
                parameter.Changed += OnParameterChanged;
                _parameters.Add(parameter);
            }
        }

        internal void RemoveDevices(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                _devicesCount = Math.Max(0, _devicesCount - 1);
                var parameter = device.Get(GetParameterAddress());
                if (parameter != null && _parameters.Remove(parameter))
                    parameter.Changed -= OnParameterChanged;
            }
        }

        /// <summary>Refreshes the state after the set of devices changed, and the value where it is another now.</summary>
        internal void CalculateValueInAll()
        {
            _stateSet = null;
            _validationError = null;
            RecalculateState();
            if (!ValueComparer.Instance.Equals(_shownValue, Value))
                RaiseValueChanged();
        }

        internal void SetDefaultValue()
        {
            foreach (var parameter in _parameters)
                parameter.SetDefaultValue();
        }

        /// <summary>The value of one device's parameter as this view shows it.</summary>
        protected abstract object GetValue(Parameter parameter);

        /// <summary>Sets the value on one device's parameter.</summary>
        protected abstract void SetValue(Parameter parameter, object value);

        /// <summary>Checks the value against the parameter's definition (range, length, pattern).</summary>
        protected virtual bool Validate(object value, out string error)
        {
            var result = _template.Definition.ValidateValue(value);
            error = result == ValidationResult.Valid ? null : ValidateService.GetDescriptionByValidationResult(result);
            return error == null;
        }

        private bool TrySetValue(object value, out string error)
        {
            try
            {
                if (!Validate(value, out error))
                    return false;
                foreach (var parameter in _parameters.ToArray())
                    SetValue(parameter, value);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                error = ValidateService.GetDescriptionByValidationResult(ValidationResult.Invalid);
                return false;
            }
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // A value from the device ends a state a check of the view has set.
            if (e.ChangedByModel)
                _stateSet = null;
            ShowState();
            RaiseValueChanged();
        }

        protected virtual void RaiseValueChanged()
        {
            _shownValue = Value;
            RaisePropertyChanged(nameof(Value));
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseStateChanged()
        {
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged(nameof(Message));
            RaisePropertyChanged(nameof(ToolTip));
            RaisePropertyChanged(nameof(HasErrors));
            RaisePropertyChanged(nameof(IsBadValue));
            RaisePropertyChanged(nameof(IsUserValue));
            RaisePropertyChanged(nameof(IsUncertainValue));
            RaisePropertyChanged(nameof(SameInAll));
            RaisePropertyChanged(nameof(ExistsInAll));
        }

        /// <summary>Compares values by content (byte arrays of profiles, configs ...).</summary>
        private sealed class ValueComparer : IEqualityComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public new bool Equals(object x, object y) =>
                x is byte[] a && y is byte[] b ? a.SequenceEqual(b) : object.Equals(x, y);

            public int GetHashCode(object obj) => obj is byte[] a ? a.Length : obj?.GetHashCode() ?? 0;
        }
    }

    /// <summary>
    /// An aggregated parameter with its typed value.
    /// </summary>
    public class AggregatedTypedParameterViewModel<T> : BaseAggregatedTypedParameterViewModel
    {
        internal AggregatedTypedParameterViewModel(TypedParameter<T> template, string name = null) : base(template, name)
        {
        }

        public T TypedValue => Parameters.Select(p => ((TypedParameter<T>)p).Value).FirstOrDefault();

        protected override object GetValue(Parameter parameter) => ((TypedParameter<T>)parameter).Value;

        protected override bool Validate(object value, out string error) => base.Validate(ToTyped(value), out error);

        protected override void SetValue(Parameter parameter, object value) => ((TypedParameter<T>)parameter).Value = ToTyped(value);

        protected override void RaiseValueChanged()
        {
            RaisePropertyChanged(nameof(TypedValue));
            base.RaiseValueChanged();
        }

        private static T ToTyped(object value)
        {
            if (value is T typed)
                return typed;
            if (typeof(T).IsEnum)
                return (T)(value is string text ? Enum.Parse(typeof(T), text) : Enum.ToObject(typeof(T), Convert.ToInt64(value)));
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// An aggregated parameter whose device value is encoded: the view shows and takes the decoded
    /// value, the model's encoder makes the stored one.
    /// </summary>
    public class AggregatedEncodedParameterViewModel<TEncoded, TDecoded> : BaseAggregatedTypedParameterViewModel
    {
        internal AggregatedEncodedParameterViewModel(EncodedParameter<TEncoded, TDecoded> template, string name = null) : base(template, name)
        {
        }

        public TDecoded TypedValue => Parameters.Select(p => ((EncodedParameter<TEncoded, TDecoded>)p).Value).FirstOrDefault();

        protected override object GetValue(Parameter parameter) => ((EncodedParameter<TEncoded, TDecoded>)parameter).Value;

        // The definition describes the encoded value; the decoded one is checked by the encoder.
        protected override bool Validate(object value, out string error)
        {
            error = value is TDecoded ? null : ValidateService.GetDescriptionByValidationResult(ValidationResult.Invalid);
            return error == null;
        }

        protected override void SetValue(Parameter parameter, object value) => ((EncodedParameter<TEncoded, TDecoded>)parameter).Value = (TDecoded)value;

        protected override void RaiseValueChanged()
        {
            RaisePropertyChanged(nameof(TypedValue));
            base.RaiseValueChanged();
        }
    }
}
