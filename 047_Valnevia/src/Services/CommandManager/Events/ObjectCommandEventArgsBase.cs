/*
 * Base event data for a single command.
 */
using System;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Events;

public class ObjectCommandEventArgsBase : EventArgs
{
    public ObjectCommandEventArgsBase(IObjectCommand command)
    {
        Command = command;

        // Copies TargetId from the command's input data into its result data, using Guid.Empty
        // when it is absent. Nothing is written when the result data has no TargetId slot.
        var targetId = Command.CommandData.Get(PropertyType.TargetId, Guid.Empty);
        Command.ResultData.TrySet((int)PropertyType.TargetId, targetId);
    }

    public IObjectCommand Command { get; }
}
