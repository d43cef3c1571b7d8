/*
 * Wraps one value described by an IPropertyDefinition, optionally normalizes it, validates it
 * through the inherited ValidateService and reports changes. Edits made through the Value setter
 * are tagged ChangedByUser, and updates made through the protected SetValue are tagged
 * ChangedByModel. Both paths validate first and then store the value, so an invalid value is still
 * kept while its error is shown.
 */
using System;
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;

using Valnevia.Data.Space;
using Valnevia.Services.Space;

namespace Valnevia.Controls.Smart.ViewModel;

public class SmartValueChangedEventArgs : EventArgs
{
    /// <summary>
    /// Two shared instances cover both cases, so raising the event allocates nothing.
    /// </summary>
    public static SmartValueChangedEventArgs ChangedByUser { get; } = new(true);
    public static SmartValueChangedEventArgs ChangedByModel { get; } = new(false);

    private SmartValueChangedEventArgs(bool isChangedByUser)
    {
        IsChangedByUser = isChangedByUser;
    }

    /// <summary> 
    /// Событие изменено пользователем 
    /// </summary>
    public bool IsChangedByUser { get; }

    /// <summary> 
    /// Событие изменено моделью
    /// </summary>
    public bool IsChangedByModel => !IsChangedByUser;
}

public delegate void SmartValueChangedEventHandler(object sender, SmartValueChangedEventArgs e);

public class SmartViewModel : ValidateService 
{
    protected object _value;
    private readonly bool _normalize;
    public event SmartValueChangedEventHandler ValueChanged;

    public SmartViewModel(object value, IPropertyDefinition definition, bool normalize = true, AdditionalValidationHandler validator = null) : base(definition, "Value", validator)
    {
        ArgumentNullException.ThrowIfNull(definition);
        _normalize = normalize;

        if (!normalize)
        {
            _value = value;
            return;
        }

        _value = value.NormalizeValue(_definition);
    }

    public IPropertyDefinition Definition {
        get { return _definition; }
    }

    public object Value
    {
        get => _value;
        set {
            
            // A null result is dropped without any notification, and so is a value equal to the
            // current one. Validation then records an error but does not stop the assignment.
            var normalized = _normalize ? value.NormalizeValue(_definition) : value;

            if (normalized == null)
            {
                return;
            }

            if (_value != null && _value.Equals(normalized))
            {
                return;
            }

            Validate(normalized);

            _value = normalized;
            OnUpdateValue(_value);

            OnPropertyChanged(nameof(Value));

            ValueChanged?.Invoke(this, SmartValueChangedEventArgs.ChangedByUser);
        }
    }

    public void Validate()
    {
        Validate(Value);
    }

    protected virtual void OnUpdateValue(object value)
    {
    }

    protected void SetValue(object value)
    {
        var normalized = _normalize ? value.NormalizeValue(_definition) : value;
        Validate(normalized);

        // Unlike the setter, this path has already validated even when the value is unchanged, and
        // the default comparer treats two nulls as equal. Here ValueChanged is raised before
        // PropertyChanged.
        if (EqualityComparer<object>.Default.Equals(_value, normalized))
        {
            return;
        }

        _value = normalized;
        RaiseValueChanged();
        OnPropertyChanged(nameof(Value));
    }

    public void ValueBack()
    {
        // Re-announces the unchanged value so that subscribers read the current value again.
        OnPropertyChanged(nameof(Value));
    }

    protected void RaiseValueChanged()
    {
        ValueChanged?.Invoke(this, SmartValueChangedEventArgs.ChangedByModel);
    }

}
