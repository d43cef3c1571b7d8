namespace Valnevia.Space;

/// <summary>
/// Outcome of a can-copy check for one object: a flag, its id and a message.
/// </summary>
public interface ISpaceObjectCanCopyResult
{
    string Message { get; }
    Guid WhatId { get; }
    bool Result { get; }
}
