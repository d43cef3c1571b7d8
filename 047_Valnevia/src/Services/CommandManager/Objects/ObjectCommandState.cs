/*
 * Snapshot of a command's fields at the moment it is built; batched notifications carry these
 * snapshots instead of the live command.
 */
using System;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;

namespace Valnevia.Services.CommandManager.Objects;

public class ObjectCommandState
{
    public ObjectCommandState(IObjectCommand command)
    {
        Command = command;

        Id = command.Id;
        ObjectId = command.ObjectId;
        CommandData = command.CommandData;
        Result = command.Result;
        ResultData = command.ResultData;
        State = command.State;
        Type = command.Type;
        Period = command.Period;
        Progress = command.Progress;
        IsCompleted = command.IsCompleted;
    }

    public int Id { get; }

    /// <summary>
    /// ObjectId and Type are settable so the CIM proxy can replace them with the CIM object id and
    /// control type before it re-raises events.
    /// </summary>
    public int ObjectId { get; set; }

    public IObjectCommandData CommandData { get; }

    public CommandResult Result { get; }

    public IObjectCommandData ResultData { get; }

    public string State { get; }

    public CommandType Type { get; set; }

    public int Period { get; }

    public double Progress { get; }

    public bool IsCompleted { get; }

    public IObjectCommand Command { get; }
}
