/*
 * Represents one read or write request for a device, carrying its progress, message and final
 * state, and exposing the outcome as a task. Factory methods build the read, write and
 * factory-write variants. Intermediate states go through SetState. A CompleteWith method ends the
 * command: it raises Changed, then completes CompleteTask with the final state. A second
 * completion of any kind throws when it sets the task result, after Changed has already fired.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Swift.RCD.BLE.Model.Commands
{
    public class Command : INigthjarCommand
    {
        private Command(Device device, CommandType type)
        {
            Device = device;
            DeviceId = device.Identity;
            Type = type;
            // Interlocked.Increment keeps ids unique across threads; the first command created
            // gets 1.
            CommandId = Interlocked.Increment(ref _lastId);

            CancellationTokenSource = new CancellationTokenSource();
            _tcs = new TaskCompletionSource<CommandState>();
        }

        public static Command CreateReadCommand(Device device)
        {
            var command = new Command(device, CommandType.Read);
            return command;
        }

        public static Command CreateWriteCommand(Device device, Dp01Config config)
        {
            var command = new Command(device, CommandType.Write);
            command.Config = config;
            return command;
        }

        public static Command CreateWriteFactoryModeCommand(Device device, string serialNumber)
        {
            var command = new Command(device, CommandType.Write);
            // Pin 0 goes into the config here. In factory mode the processor replaces this config
            // with one built from the pin fetched through HopeSql before writing.
            var config = Dp01ConfigFactory.Create(serialNumber, 0);
            command.Config = config;
            return command;
        }

        public int CommandId { get; }
        public Device Device { get; }
        public DeviceIdenity DeviceId { get; }
        public CommandType Type { get; }
        public double Progress { get; private set; }
        public string? Message { get; private set; }
        public bool IsComplete { get; private set; }
        public CommandState State { get; private set; }
        public Dp01Config? Config { get; private set; }
        public CancellationTokenSource CancellationTokenSource { get; }
        public Task<CommandState> CompleteTask => _tcs.Task;

        public event EventHandler<INigthjarCommand>? Changed;

        public void SetState(CommandState state, double progress, string? message)
        {
            // Terminal states are rejected here, so only the CompleteWith methods can set them and
            // complete the task.
            if (state == CommandState.Success ||
                state == CommandState.Error ||
                state == CommandState.Canceled)
            {
                throw new ArgumentException();
            }

            State = state;
            Progress = progress;
            Message = message;
            Changed?.Invoke(this, this);
        }

        public void CompleteWithError(string message)
        {
            IsComplete = true;
            State = CommandState.Error;
            Message = message;
            Changed?.Invoke(this, this);
            _tcs.SetResult(State);
        }

        public void CompleteWithCanceled()
        {
            IsComplete = true;
            // Message keeps whatever the last SetState left in it.
            State = CommandState.Canceled;
            Changed?.Invoke(this, this);
            _tcs.SetResult(State);
        }

        public void CompleteWithSuccess(Dp01Config config)
        {
            IsComplete = true;
            State = CommandState.Success;
            Config = config;
            Changed?.Invoke(this, this);
            _tcs.SetResult(State);
        }

        private readonly TaskCompletionSource<CommandState> _tcs;
        private static int _lastId;
    }
}
