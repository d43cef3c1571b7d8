using System;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Events;

/// <summary>
/// Each event copies the TargetId from the command data into the result data, if the result data
/// supports TargetId.
/// </summary>
public class ObjectCommandEventArgsBase : EventArgs
{
    public ObjectCommandEventArgsBase(IObjectCommand command)
    {
        Command = command;

        // A missing TargetId gives Guid.Empty.
        var targetId = Command.CommandData.Get(PropertyTypes.TargetId, Guid.Empty);
        Command.ResultData.TrySet(PropertyTypes.TargetId, targetId);
    }

    public IObjectCommand Command { get; }
}
