/*
 * Pairs a result type with its value for AddExecutionStateArgs; a null value throws
 * ArgumentNullException at construction.
 */
using System;

namespace Valnevia.Commands.Storage;

public class ResultValueArgs
{
    public ResultValueArgs(ResultArgType type, object value)
    {
        Type = type;
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public ResultArgType Type { get; }
    public object Value { get; }
}
