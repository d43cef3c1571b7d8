using System;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Base.Property
{
    /// <summary>
    /// One setting of a channel or device: its name and its value, written to the model object.
    /// </summary>
    public class PropertyViewModel<T> : ViewModelBase, IDisposable
    {
        private readonly TypedProperty<T> _property;

        public PropertyViewModel(TypedProperty<T> property)
        {
            _property = property ?? throw new ArgumentNullException(nameof(property));
            _property.Changed += OnChanged;
        }

        public string Name => _property.Definition.Name;

        public T Value
        {
            get => _property.Value;
            set => _property.Value = value;
        }

        public void Dispose() => _property.Changed -= OnChanged;

        private void OnChanged(object sender, Model.Objects.PropertyChangedEventArgs e) => RaisePropertyChanged(nameof(Value));
    }
}
