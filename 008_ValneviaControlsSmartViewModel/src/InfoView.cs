/*
 * Tracks one status message and a severity state for display. Each field raises its own
 * property-change notification, and SetInfo also raises a separate InfoChanged event when it
 * alters either field.
 */
using System;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Valnevia.Controls.Smart.ViewModel;

public enum InfoStateEnum
{
    None = 0,
    Error = 1,
    Warning = 2,
    Edited = 3,
    Unknown = 4,
}

public class InfoViewModel : ObservableObject
{
    private string _message;
    private InfoStateEnum _state;

    public string Message
    {
        get => _message;
        protected set => SetProperty(ref _message, value);
    }

    public InfoStateEnum State
    {
        get => _state;
        protected set => SetProperty(ref _state, value);
    }

    public event EventHandler InfoChanged;

    public void SetInfo(string message, InfoStateEnum state)
    {
        // Each difference is measured before its assignment, because afterwards the values would
        // always match and InfoChanged would never fire.
        var changeMessage = Message != message;
        Message = message;

        var changeState = State != state;
        State = state;


        if (changeMessage || changeState)
        {
            RaiseInfoChanged();
        }
    }

    public void HideInfo()
    {
        // Only the state is reset: Message keeps its text and InfoChanged is not raised.
        State = InfoStateEnum.None;
    }

    private void RaiseInfoChanged()
    {
        InfoChanged?.Invoke(this, EventArgs.Empty);
    }
}
