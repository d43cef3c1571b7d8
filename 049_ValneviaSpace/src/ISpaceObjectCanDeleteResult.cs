namespace Valnevia.Space;

/// <summary>
/// Outcome of a can-delete check for one object: a flag, its id and a message.
/// </summary>
public interface ISpaceObjectCanDeleteResult
{
    string Message { get; }
    Guid WhatId { get; }
    bool Result { get; }
}
