/*
 * Parameter view contract with a name, read-only and validity flags, and an event for user edits.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.ViewModel;

public interface IParameterViewModel
{
    event EventHandler? ValueChangedByUser;

    string Name { get; }
    bool IsReadOnly { get; }
    bool IsUserValue { get; }
    bool IsValid { get; }
}
