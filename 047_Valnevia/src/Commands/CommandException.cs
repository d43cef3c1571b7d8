using System;

namespace Valnevia.Commands;

/// <summary>
/// A command ended with an error, or its CIM command instance was not found; the message is the
/// command's state text.
/// </summary>
public class CommandException : Exception
{
    public CommandException(string message) : base(message)
    {
    }
}
