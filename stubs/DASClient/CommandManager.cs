// Replacement for the command manager of the Sunrise server's client library (DASClient, not in
// the tree): the configurator's commands are run by the server's polling service.
using System.Collections.Concurrent;
using DASClient.CommandService;
using DASClient.PollingService;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;

namespace DASClient
{
    /// <summary>
    /// Pushes each command to the server on a worker, one at a time in the order pushed, and
    /// completes it with the server's answer.
    /// </summary>
    public class CommandManager : CommandManagerBase
    {
        private readonly PollingServiceClient _client = new PollingServiceClient();
        private readonly ConcurrentDictionary<int, IObjectCommand> _commands = new ConcurrentDictionary<int, IObjectCommand>();
        private Task _queue = Task.CompletedTask;

        public CommandManager(string host, int port) : base(NullLogger.Instance)
        {
            _client.SetTcpServiceAddress(host, port);
        }

        public override bool PushCommand(IObjectCommand command)
        {
            base.PushCommand(command);
            _commands[command.Id] = command;
            lock (_client)
                _queue = _queue.ContinueWith(_ => Execute(command), TaskScheduler.Default);
            return true;
        }

        /// <summary>A command the server has not answered yet completes as cancelled.</summary>
        public override void CancelCommand(int id)
        {
            if (_commands.TryRemove(id, out var command))
            {
                command.SetState(1, string.Empty, CommandResult.Canceled);
                command.Complete();
            }
        }

        public override bool CanExecute(IObjectCommand command) => true;

        public override IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types) =>
            _commands.Values.Where(c => types.Contains(c.Type)).ToArray();

        private void Execute(IObjectCommand command)
        {
            if (!_commands.ContainsKey(command.Id))
                return;
            CommandAnswer answer;
            try
            {
                answer = _client.Execute(new CommandMessage(command));
            }
            catch (Exception ex)
            {
                // Error is the result the configurator's commands and sequences stop on as failed.
                answer = new CommandAnswer { Result = CommandResult.Error, State = ex.Message };
            }
            if (_commands.TryRemove(command.Id, out _))
                answer.ApplyTo(command);
        }
    }
}
