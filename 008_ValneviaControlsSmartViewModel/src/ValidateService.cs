/*
 * Keeps the validation state for one named property. A value is checked either by the optional
 * custom delegate or by the definition-based IsValid, and the outcome is stored as a single error
 * message. Setting or clearing that message raises ErrorsChanged with the property name and copies
 * it into the inherited status info as an Error or None state. HasErrors reads the same stored
 * message.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.ComponentModel;

using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Controls.Smart.ViewModel;

/// <summary>
/// Returns true when the value is valid, and the message may then be null; a false result comes
/// with a message to show.
/// </summary>
public delegate bool AdditionalValidationHandler(object value, [MaybeNullWhen(true)] out string errorMessage);

public class ValidateService : InfoViewModel
{
    private string _errorMessage;
    protected IPropertyDefinition _definition;
    private readonly AdditionalValidationHandler _additionalValidator;
    private readonly string _propertyName;

    internal ValidateService(IPropertyDefinition definition, string propertyName, AdditionalValidationHandler validator = null)
    {
        _definition = definition ?? throw new ArgumentNullException(nameof(definition));
        _propertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
        _additionalValidator = validator;
        _errorMessage = null;
    }

    protected void Validate(object value)
    {
        // A supplied delegate replaces the definition check entirely rather than adding to it.
        if (_additionalValidator == null)
        {
            if (IsValid(value, out var errorMessage))
            {
                RemoveError();
            }
            else
            {
                SetError(errorMessage);
            }
        }
        else
        {
            if (_additionalValidator.Invoke(value, out var errorMessage))
            {
                RemoveError();
            }
            else
            {
                SetError(errorMessage);
            }
        }
    }

    public void SetError(string errorMessage)
    {
        // ErrorsChanged fires on every call, even when the same message is set again, while
        // SetInfo raises InfoChanged only if the message or the state differs.
        _errorMessage = errorMessage;
        RaiseErrorsChanged(_propertyName);

        SetInfo(errorMessage, InfoStateEnum.Error);
    }

    public void RemoveError()
    {
        // With no stored error there is nothing to clear, so the method returns without raising
        // events. Otherwise SetInfo receives the message after it has been cleared to null.
        var needRaiseErrorsChanged = string.IsNullOrEmpty(_errorMessage);
        _errorMessage = null;
        if (needRaiseErrorsChanged)
        {
            return;
        }

        RaiseErrorsChanged(_propertyName);
        SetInfo(_errorMessage, InfoStateEnum.None);
    }

    public static string GetDescriptionByValidationResult(ValidationResult result)
    {
        return result switch
        {
            ValidationResult.Invalid => Resources.ValueIsInvalid,
            ValidationResult.OutOfRange => Resources.ValueIsOutOfRange,
            ValidationResult.TooLong => Resources.ValueIsTooLong,
            ValidationResult.TooShort => Resources.ValueIsTooShort,
            _ => Resources.UnknownError
        };
    }

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public bool HasErrors => !string.IsNullOrEmpty(_errorMessage);

    /// <summary>
    /// Derived classes can override this to replace the check. The default turns any non-Valid
    /// result into localized text; for example, OutOfRange gives Resources.ValueIsOutOfRange.
    /// </summary>
    protected virtual bool IsValid(object value, [MaybeNullWhen(true)] out string errorMessage)
    {
        var validationResult = ValueValidation.ValidateValue(_definition, value, null);
        if (validationResult == ValidationResult.Valid)
        {
            errorMessage = null;
            return true;
        }

        errorMessage = GetDescriptionByValidationResult(validationResult);
        return false;
    }

    private void RaiseErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }
}
