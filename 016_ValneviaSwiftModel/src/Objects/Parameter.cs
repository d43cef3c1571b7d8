using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Grid;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects
{
    /// <summary>
    /// A DLMS attribute of a device, kept in a property of the device object whose DLMS spec is
    /// its address. A value the user sets is stored as user-entered (to be written to the device);
    /// values read from the device are set by the model. A read or write error is kept with the
    /// parameter until the next value.
    /// </summary>
    public class Parameter : IDisposable
    {
        /// <summary>The source passed to the property for changes made by the model.</summary>
        private static readonly object ModelSource = new object();

        public const Quality UserQuality = Quality.Entered | Quality.Workable | Quality.Good;

        private ISwiftCoreUtils _utils;
        private Func<Parameter, object> _defaultValue;
        private (object Value, Quality Quality, DateTimeOffset Timestamp)? _beforeUser;

        internal Parameter(Device device, IPropertyBase sourceProperty)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
            SourceProperty = sourceProperty ?? throw new ArgumentNullException(nameof(sourceProperty));
            Address = ParameterFactory.Create(sourceProperty.DLMSSpecs());
            SourceProperty.Changed += OnSourceChanged;
        }

        public Device Device { get; }

        public ParameterAddress Address { get; }

        public IPropertyDefinition Definition => SourceProperty.Definition;

        public string Name => Definition.Description;

        /// <summary>The stored value; setting a different one stores it as a user-entered value.</summary>
        public object Value
        {
            get => SourceProperty.Value;
            set
            {
                ErrorCode = 0;
                ErrorMessage = string.Empty;
                if (!IsUserValue)
                    _beforeUser = (SourceProperty.Value, SourceProperty.Quality, SourceProperty.Timestamp);
                SourceProperty.Set(this, value, UserQuality, DateTimeOffset.UtcNow);
            }
        }

        public DateTime TimeStamp => SourceProperty.Timestamp.UtcDateTime;

        public int ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>The last read or write of the parameter ended with an error.</summary>
        public bool IsBadValue => ErrorCode != 0 || !string.IsNullOrEmpty(ErrorMessage);

        /// <summary>The value was entered by the user and is not yet written to the device.</summary>
        public bool IsUserValue => SourceProperty.Quality == UserQuality;

        public bool IsUncertainValue => (SourceProperty.Quality & Quality.Mask) == Quality.Uncertain;

        /// <summary>A part of a packed attribute: class id 0 does not exist on the device.</summary>
        public bool IsFake => Address.ClassId == 0;

        /// <summary>The definition marks the attribute as one that is only written.</summary>
        public bool IsNotForGet => Definition.DLMSMetaAttribute("NotForGet", string.Empty) == "1";

        public event EventHandler<ParameterChangedEventArgs> Changed;

        /// <summary>Sets a value known to the model (read from the device or derived).</summary>
        public void SetValue(object value, DateTimeOffset timestamp, Quality quality)
        {
            ErrorCode = 0;
            ErrorMessage = string.Empty;
            if (Equals(SourceProperty.Value, value) && SourceProperty.Quality == quality)
            {
                RaiseChanged(true);
                return;
            }
            SourceProperty.Set(ModelSource, value, quality, timestamp);
        }

        public void SetValue(object value, DateTimeOffset timestamp) => SetValue(value, timestamp, Quality.Good);

        /// <summary>Puts back the value the parameter had before the user changed it.</summary>
        public void Undo()
        {
            if (!IsUserValue || _beforeUser == null)
                return;
            var (value, quality, timestamp) = _beforeUser.Value;
            _beforeUser = null;
            SetValue(value, timestamp, quality);
        }

        public void SetError(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage ?? string.Empty;
            RaiseChanged(true);
        }

        /// <summary>Sets the default value: the one the generator gives, else the definition's.</summary>
        public void SetDefaultValue() =>
            SetValue(_defaultValue != null ? _defaultValue(this) : Definition.DefaultValue, DateTimeOffset.UtcNow, Quality.Good);

        /// <summary>Sets how the default value is made (e.g. from another parameter).</summary>
        public void SetDefaultValueProc(Func<Parameter, object> defaultValue) => _defaultValue = defaultValue;

        public void MarkAsUncertain() => SetValue(Value, SourceProperty.Timestamp, Quality.Uncertain);

        internal void SetCoreUtils(ISwiftCoreUtils utils) => _utils = utils;

        internal void SetGetOrSetResult(ParameterGetSetResult result)
        {
            if (result.ErrorCode != 0 || !string.IsNullOrEmpty(result.ErrorMessage))
            {
                SetError(result.ErrorCode, result.ErrorMessage);
                return;
            }
            SetValue(PropertyExtensions.DecodedValue(Definition, result.Value), result.Timestamp, Quality.Good);
        }

        /// <summary>A read table is kept as a BinaryFormatter blob, as the profiles and logs read it.</summary>
        internal void SetSelectiveGetResult(ParameterSelectiveGetResult result)
        {
            if (result.ErrorCode != 0 || !string.IsNullOrEmpty(result.ErrorMessage))
            {
                SetError(result.ErrorCode, result.ErrorMessage);
                return;
            }
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, result.Value);
                SetValue(stream.ToArray(), result.Timestamp, Quality.Good);
            }
        }

        /// <summary>Typed parameters refresh their cached value here.</summary>
        protected virtual void LoadValue()
        {
        }

        internal IPropertyBase SourceProperty { get; }

        private void OnSourceChanged(object sender, Valnevia.Data.Space.PropertyChangedEventArgs<IPropertyBase> e)
        {
            if (!ReferenceEquals(sender, this))
            {
                // A value from elsewhere (the model, another view of the space) ends an earlier error.
                if (ReferenceEquals(sender, ModelSource) || e.NewQuality != UserQuality)
                {
                    ErrorCode = 0;
                    ErrorMessage = string.Empty;
                }
            }
            RaiseChanged(!ReferenceEquals(sender, this));
        }

        private void RaiseChanged(bool changedByModel)
        {
            try
            {
                LoadValue();
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                // A value of another type (an error text, a blob not yet read) leaves the typed cache as it was.
            }
            Thread.Utils.EventArgExtensions.Raise(new ParameterChangedEventArgs(this, changedByModel), this, ref Changed);
            _utils?.NotifyParameterChanged(this);
        }

        void IDisposable.Dispose() => SourceProperty.Changed -= OnSourceChanged;
    }

    public class ParameterChangedEventArgs : EventArgs
    {
        public ParameterChangedEventArgs(Parameter parameter, bool changedByModel)
        {
            Parameter = parameter;
            ChangedByModel = changedByModel;
        }

        public Parameter Parameter { get; }

        /// <summary>False when the user set the value.</summary>
        public bool ChangedByModel { get; }
    }
}
