using System;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// Holds a value from the device plus a pending user edit that can be undone back to the last
/// device value.
/// </summary>
public class Parameter<T>
{
    private static readonly Func<T, bool> _noValidation = _ => true;
    
    private T? _value;
    private T? _prevValue;

    public Parameter(string name, bool isReadOnly, Func<T, bool>? validator = null)
    {
        Name = name;
        IsReadOnly = isReadOnly;
        Validator = validator ?? _noValidation;
        IsValid = true; // При инициализации нет возможности проверки, потому пусть будет True
    }

    public string Name { get; }

    /// <summary> Изменения со стороны пользователя не подразумеваются </summary>
    public bool IsReadOnly { get; }
    
    /// <summary> Указывает, было ли значение изменено со стороны пользователя </summary>
    public bool IsUserValue { get; private set; }
    
    /// <summary> Указывает, проходит ли значение валидацию на корректность </summary>
    public bool IsValid { get; private set; }

    public T? Value => _value;

    public Func<T, bool> Validator { get; }
    
    /// <summary> Отменяет изменения, внесённые пользователем </summary>
    public void UndoUserChanges()
    {
        // Nothing to undo before any value was set.
        if (_value == null) return;
        
        _value = _prevValue;
        IsUserValue = false;
        // Undo raises ChangedByUser, not ChangedByModel.
        IsValid = _value == null || Validator(_value);
        ChangedByUser?.Invoke(this, this);
    }

    /// <summary> Изменилось со стороны устройства </summary>
    public event EventHandler<Parameter<T>>? ChangedByModel;
    
    /// <summary> Изменилось со стороны пользователя. Если симулируется приём, то поднимается этот же ивент </summary>
    public event EventHandler<Parameter<T>>? ChangedByUser;

    /// <summary> Метод для установки свойства <see cref="Value"/> в значение по умолчанию и
    /// инициирования события <see cref="ChangedByModel"/> </summary>
    public void UpdateValueByModel(T value)
    {
        // Model values must be non-null; only a user edit or undo can leave the value null.
        if (value == null) throw new ArgumentNullException();
        
        _value = value;
        // A device value becomes the new undo target and clears any pending user edit.
        _prevValue = value;
        IsUserValue = false;
        IsValid = Validator(value);
        ChangedByModel?.Invoke(this, this);
    }

    /// <summary> Метод для установки свойства <see cref="Value"/> в значение, отредактированное пользователем, и
    /// инициирования события <see cref="ChangedByUser"/> </summary>
    public void UpdateValueByUser(T value)
    {
        if (IsReadOnly) throw new InvalidOperationException();

        // Only the first edit in a run remembers the previous value, so undo returns past all
        // later edits.
        if (!IsUserValue) _prevValue = _value;

        _value = value;
        IsUserValue = true;
        IsValid = Validator(value);
        ChangedByUser?.Invoke(this, this);
    }
}
