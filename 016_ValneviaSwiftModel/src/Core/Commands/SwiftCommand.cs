/*
 * Base for device commands. Each one wraps an object command created in the given address space,
 * stores its serialized payload gzip-compressed, and hands it to the command manager to run. State
 * changes of the wrapped command are copied into State, Status and Progress and reported through a
 * state handler. On completion the reply is checked against this command's id, inflated and passed
 * to the subclass's ProcessResultData, which may mark the command as failed. Then
 * PreviewCompleted, Completed and the state handler fire in that order, and the command is removed
 * from the device. Each subclass here fills its payload in its constructor through SetCommandData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Thread.Utils;
using Grid;
using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal abstract class SwiftCommand : ISwiftCommand
    {
        public SwiftCommand(Device device, VELRENIA.Model.DLMS.CommandSerializer.CommandType type, Action<ISwiftCommand> stateHandler, IAddressSpace space, ICommandManager manager)
        {
            if (space == null)
            {
                throw new ArgumentNullException("space");
            }

            // Event handlers are attached as soon as the object command exists, before anything
            // can run it.
            Command = ObjectCommandFactory.Create(space, device.Agent, Valnevia.Commands.CommandType.SwiftCommand);
            SubscribeCommandEvents();

            Type = type;
            Device = device ?? throw new ArgumentNullException("device");
            // A missing handler is replaced by a no-op stub, so SetState can call it without a
            // null check.
            StateHandler = stateHandler ?? StateHandlerStub;
            State = CommandResult.Waiting;
            Status = string.Empty;
            Manager = manager ?? throw new ArgumentNullException("manager");
        }

        public Device Device { get; }

        public int Id => Command.Id;

        public double Progress { get; private set; }

        public CommandResult State { get; private set; }

        public string Status { get; private set; }

        public VELRENIA.Model.DLMS.CommandSerializer.CommandType Type { get; }

        public bool IsPartOfSequence { get; internal set; }


        public event EventHandler<TypedEventArgs<SwiftCommand>> PreviewCompleted;

        public event EventHandler<TypedEventArgs<SwiftCommand>> Completed;


        /// <summary>
        /// Registers with the device first, then pushes synchronously; RunAsync registers on the
        /// calling thread and does the push on a started task.
        /// </summary>
        internal void Run()
        {
            Device.AddCommand(this);
            Manager.PushCommand(Command);
        }

        internal Task RunAsync()
        {
            Device.AddCommand(this);
            return Task.Factory.StartNew(() => Manager.PushCommand(Command));
        }

        internal void SetStateHandler(Action<ISwiftCommand> stateHandler)
        {
            StateHandler = stateHandler ?? throw new ArgumentNullException("stateHandler");
        }

        protected abstract CommandResult? ProcessResultData(byte[] resultData, out string errorMsg);

        internal IObjectCommand Command { get; }

        protected void SetCommandData(byte[] commandData)
        {
            // The payload is compressed before being stored, matching the inflate done on the
            // reply in ProcessCommandResult.
            commandData = CompressionUtils.Gzip.Deflate(commandData);
            Command.CommandData.Set(PropertyType.Value, commandData);
        }

        protected ICommandManager Manager { get; }
        
        /// <summary>
        /// Progress only moves forward: with Progress at 0.6, a report of 0.4 is ignored. The
        /// handler is skipped while State is Ready unless forceNotify is set, which the completion
        /// path uses for its final report.
        /// </summary>
        private void SetState(CommandResult? processing = null, string v = null, double? progress = null, bool forceNotify = false)
        {
            if (processing.HasValue && processing != null)
            {
                State = (CommandResult)processing;
            }
            if (v != null)
            {
                Status = v;
            }
            if (progress != null && progress >= Progress)
            {
                Progress = (double)progress;
            }
            if (forceNotify || State != CommandResult.Ready)
            {
                StateHandler(this);
            }
        }

        private void SubscribeCommandEvents()
        {
            Command.StateChanged += OnCommandStateChanged;
            Command.Completed += OnCommandCompleted;
        }

        private void OnCommandCompleted(object sender, ObjectCommandCompleteEventArgs e)
        {
            // Unsubscribing first keeps late state changes from reaching this command after it has
            // finished.
            UnsubscribeCommandEvents();
            // Runs before the result is read below, so any state it sets on the command comes
            // first.
            ProcessCommandResult(e.Command);
            // The result is taken before PreviewCompleted and Completed are raised, so their
            // handlers see how the command ended; the state handler is told after them.
            State = e.Command.Result;
            if (PreviewCompleted != null)
            {
                new TypedEventArgs<SwiftCommand>(this).Raise(this, ref PreviewCompleted);
            }
            if (Completed != null)
            {
                new TypedEventArgs<SwiftCommand>(this).Raise(this, ref Completed);
            }
            SetState(e.Command.Result, e.Command.State, e.Command.Progress, true);
            Device.RemoveCommand(this);
        }

        private void ProcessCommandResult(IObjectCommand command)
        {
            // Reply data is examined only for Ready or Cancelled results; any other result is kept
            // as reported.
            if (command.Result != CommandResult.Ready && command.Result != CommandResult.Cancelled)
            {
                return;
            }

            var resultDataHeaderlessCompressed = command.ResultData.Get<byte[]>(PropertyType.Value);
            if (resultDataHeaderlessCompressed == null || resultDataHeaderlessCompressed.Length == 0)
            {
                return;
            }
            // The first four bytes are the command id, little-endian: id 300 arrives as 44, 1, 0,
            // 0, since 44 + 1×256 = 300. A reply for another id is ignored.
            if (resultDataHeaderlessCompressed[0] + resultDataHeaderlessCompressed[1] * 256 + resultDataHeaderlessCompressed[2] * 256 * 256 + resultDataHeaderlessCompressed[3] * 256 * 256 * 256 != Id)
            {
                return;
            }

            // The bytes after the id header are gzip data and are inflated before parsing.
            var resultDataHeaderless = CompressionUtils.Gzip.Inflate(resultDataHeaderlessCompressed.Skip(4).ToArray());

            var commandResult = ProcessResultData(resultDataHeaderless, out string errorMsg);
            // A null from the subclass means the reply raises no objection, and the command's
            // result stands.
            if (commandResult != null)
            {
                command.SetState((CommandResult)commandResult, errorMsg);
            }
        }

        private void UnsubscribeCommandEvents()
        {
            Command.StateChanged -= OnCommandStateChanged;
            Command.Completed -= OnCommandCompleted;
        }

        private void OnCommandStateChanged(object sender, ObjectCommandStateChangedEventArgs e)
        {
            SetState(e.Command.Result, e.Command.State, e.Command.Progress);
        }

        private void StateHandlerStub(ISwiftCommand command) { }
        
        private Action<ISwiftCommand> StateHandler { get; set; }
    }
}
