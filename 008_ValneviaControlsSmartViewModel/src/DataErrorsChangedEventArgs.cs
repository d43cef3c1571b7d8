/*
 * Event data naming the single property whose validation errors changed, fixed at construction.
 */
using System;

namespace Valnevia.Controls.Smart.ViewModel;
public class DataErrorsChangedEventArgs : EventArgs
{
    public DataErrorsChangedEventArgs(string propertyName)
    {
        PropertyName = propertyName;
    }

    public string PropertyName { get; }
}
