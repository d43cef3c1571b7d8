/*
 * Pairs an argument type with its value for AddCommandArgs; a null value throws
 * ArgumentNullException at construction.
 */
using System;

namespace Valnevia.Commands.Storage;

public class CommandArgumentArgs
{
    public CommandArgumentArgs(CommandArgumentType type, object value)
    {
        Type = type;
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }
    
    public CommandArgumentType Type { get; }
    public object Value { get; }
}
