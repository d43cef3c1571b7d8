/*
 * Reports one command's current state, completion and packet id, and has a settable callback for
 * state changes.
 */
using System;

namespace Valnevia.Commands
{
    public interface ICommandStateResolver
    {
        CommandState GetState();

        bool IsCompleted { get; }

        Guid CommandId { get; }
        Guid CommandPacketId { get; }
        
        OnCommandStateChanged OnStateChanged { get; set; }
    }
}
