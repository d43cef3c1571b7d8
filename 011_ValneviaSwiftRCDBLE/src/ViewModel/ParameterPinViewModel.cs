/*
 * Presents a nullable uint PIN parameter as editable text. Text that parses as a uint is written
 * to the source parameter, and the shown text and validity come back through the source's
 * PropertyChanged. Text that does not parse is kept only here and marked invalid, and the source
 * is left untouched.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class ParameterPinViewModel : ObservableObject
    {
        private readonly ParameterViewModel<uint?> _source;
        private bool _isValid;
        private string _value;

        public ParameterPinViewModel(ParameterViewModel<uint?> source)
        {
            _source = source;
            _source.PropertyChanged += OnSourcePropertyChanged;
            _isValid = _source.IsValid;
        }

        public string Name => _source.Name;
        public bool IsReadOnly => _source.IsReadOnly;
        public string Value
        {
            get => _value;
            set
            {
                // A parsed value does not set the text here; the text is refreshed only when the
                // source reports a Value change.
                if (uint.TryParse(value, out var parsedValue))
                    _source.Value = parsedValue;
                else
                {
                    _value = value;
                    IsValid = false;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
        public bool IsUserValue => _source.IsUserValue;
        public bool IsValid
        {
            get => _isValid;
            private set
            {
                SetProperty(ref _isValid, value);
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Value))
            {
                // Pads to six digits: 42 is shown as "000042", a null value gives null text, and
                // longer numbers are not cut.
                _value = _source.Value?.ToString().PadLeft(6, '0');
                OnPropertyChanged(e.PropertyName);
                IsValid = _source.IsValid;
                return;
            }

            // This matches because both classes use the same property names, so the source's
            // notification name is passed on unchanged.
            if (e.PropertyName == nameof(IsUserValue))
            {
                OnPropertyChanged(e.PropertyName);
                return;
            }

            if (e.PropertyName == nameof(IsValid))
            {
                IsValid = _source.IsValid;
                return;
            }
        }
    }
}
