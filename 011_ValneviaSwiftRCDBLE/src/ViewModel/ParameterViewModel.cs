/*
 * Binds one model Parameter<T> to the UI. Reads go straight to the parameter, and writes go
 * through UpdateValueByUser before ValueChangedByUser is raised. IsUserValue and IsValid are
 * copied from the parameter whenever it reports a change, by the model or by the user, and a Value
 * notification follows.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.Model;
using System;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class ParameterViewModel<T> : ObservableObject, IParameterViewModel
    {
        private bool _isUserValue;
        private bool _isValid;

        public ParameterViewModel(Parameter<T> parameter)
        {
            BaseParameter = parameter;
            Name = parameter.Name;
            IsReadOnly = parameter.IsReadOnly;
            // IsValid starts as true and IsUserValue as false, whatever the parameter holds, until
            // its first change event.
            IsValid = true;

            BaseParameter.ChangedByModel += OnBaseParameter_ChangedByModel;
            // Changes from the user and from the model are both handled by the same method.
            BaseParameter.ChangedByUser += OnBaseParameter_ChangedByModel;
        }

        public Parameter<T> BaseParameter { get; }
        public string Name { get; }
        public bool IsReadOnly { get; }
        public T Value
        {
            get => BaseParameter.Value;
            set
            {
                BaseParameter.UpdateValueByUser(value);
                // Raised after the model update on every assignment, even when the value is
                // unchanged.
                ValueChangedByUser?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsUserValue
        {
            get => _isUserValue;
            private set => SetProperty(ref _isUserValue, value);
        }
        public bool IsValid
        {
            get => _isValid;
            private set => SetProperty(ref _isValid, value);
        }
        public event EventHandler ValueChangedByUser;

        internal void UndoChange()
        {
            // Read-only parameters ignore undo.
            if (IsReadOnly)
                return;

            BaseParameter.UndoUserChanges();
        }

        private void OnBaseParameter_ChangedByModel(object sender, Parameter<T> e)
        {
            IsUserValue = e.IsUserValue;
            IsValid = e.IsValid;
            OnPropertyChanged(nameof(Value));
        }
    }
}
