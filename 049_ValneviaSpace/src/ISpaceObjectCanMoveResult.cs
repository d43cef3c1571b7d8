namespace Valnevia.Space;

/// <summary>
/// Outcome of a can-move check for one object: a flag, its id and a message.
/// </summary>
public interface ISpaceObjectCanMoveResult
{
    string Message { get; }
    Guid WhatId { get; }
    bool Result { get; }
}
