/*
 * Contract for an executing packet: its Id, resolvers, running task, cancellation and
 * command-state change notifications, plus a state-change delegate.
 */
using System.Threading.Tasks;

namespace Valnevia.Commands;

public interface IPacketExecEnvironment
{
    void Cancel();
    System.Guid Id { get; }
    ICommandStateResolver[] StateResolvers { get; }
    Task ExecutingTask { get; }
    event System.EventHandler<CommandState> CommandStateChanged;
}
public delegate void OnCommandStateChanged(ICommandStateResolver resolver,CommandState state);
