/*
 * Runs device read and write commands one at a time through the DP configurer. In factory mode it
 * ties each write to HopeSql: a pin is fetched before the write and the binding is registered
 * after it. AddCommand returns at once and starts processing on the dispatcher after a short
 * delay; the command's own events and CompleteTask report the outcome. Commands are listed in
 * Commands from the start of processing, including while they wait their turn, until they finish.
 * The MB03 scanner is stopped before each command runs and restarted only when no commands remain.
 */
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.Model.Exceptions;

namespace Valnevia.Swift.RCD.BLE.Model.Commands
{
    class CommandProcessor
    {
        public CommandProcessor(
            bool isFactoryMode,
            IStoredProcExecuter storedProcExecuter,
            IDpConfigurer dpConfigurer,
            Mb03ScannerManager mb03ScannerManager)
        {
            _isFactoryMode = isFactoryMode;
            _hopeSql = new HopeSqlStoredProcInvoker(storedProcExecuter);
            _dpConfigurer = dpConfigurer;
            _mb03ScannerManager = mb03ScannerManager;
        }

        public Command AddCommand(Command command)
        {
            // The 100 ms delay runs through the dispatcher before Process starts. Process is not
            // awaited, so no exception reaches the caller; every outcome is reported through the
            // command itself.
            DispatcherHelper.Instance.RunAsyncIfNeed(async () =>
            {
                await Task.Delay(100);
                _ = Process(command);
            }).FireAndForget();
            return command;
        }

        public IReadOnlyList<Command> Commands => _commands;

        private async Task Process(Command command)
        {
            _commands.Add(command);
            // Progress<T> posts its handler to the synchronization context captured here, so state
            // updates reach the command on the context Process started on.
            var progress = new Progress<MyProgress>();
            progress.ProgressChanged += (s, e) => command.SetState(e.State, e.Progress, e.Message);
            // isRunning records that the semaphore was actually acquired. A command canceled while
            // waiting must not release a slot it never held.
            var isRunning = false;

            try
            {
                // One command at a time: a later one waits here, and can be canceled while it waits.
                await _oneAtATime.WaitAsync(command.CancellationTokenSource.Token);
                isRunning = true;
                _mb03ScannerManager.StopIfNeed();

                if (command.Type == CommandType.Read)
                {
                    var config = await _dpConfigurer.Read(command.DeviceId, progress, command.CancellationTokenSource.Token);
                    command.CompleteWithSuccess(config);
                }
                else
                {
                    // Both checks run before any device I/O, so a missing config or DP serial
                    // number fails the command without touching the device.
                    if (command.Config == null)
                    {
                        throw new ArgumentNullException("config is null");
                    }

                    ArgumentNullException.ThrowIfNull(command.Device.DpSerialNumber.Value);

                    var config = command.Config;
                    int someId = 0;
                    string dpSerialNumber = command.Device.DpSerialNumber.Value;
                    // In factory mode the command's config is replaced by one carrying the pin
                    // from HopeSql, and the returned id is kept for registering the binding.
                    if (_isFactoryMode)
                    {
                        (config, someId) = await GetPinCodeFromHopeSql(command, progress);
                    }

                    await _dpConfigurer.Write(command.DeviceId, config, progress, command.CancellationTokenSource.Token);

                    if (_isFactoryMode)
                    {
                        // Registration happens only after a successful write. If it fails, the
                        // device already holds the new config, but the command ends with an error.
                        await _hopeSql.RegisterBindingAsync(
                            config.GetSerialNumber(),
                            dpSerialNumber,
                            someId,
                            progress,
                            command.CancellationTokenSource.Token);

                    }

                    command.CompleteWithSuccess(config);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation at any await, including the wait for the semaphore, lands here. As
                // with every outcome below, completion runs through the dispatcher.
                await DispatcherHelper.Instance.RunAsync(() =>
                {
                    _logger.Trace($"Отмена команды {command.CommandId}");
                    command.CompleteWithCanceled();
                });
            }
            catch (DeviceResponseException ex)
            {
                await DispatcherHelper.Instance.RunAsync(() =>
                {
                    _logger.Trace($"Команда {command.CommandId}. Устройство не ответило или ответило отказом: {ex.Message}");
                    command.CompleteWithError(ex.Message);
                });
            }
            catch (HopeException ex)
            {
                await DispatcherHelper.Instance.RunAsync(() =>
                {
                    _logger.Info($"Команда {command.CommandId}. Ошибка взаимодействия с SQL Server'ом Надежды: {ex.Message}");
                    command.CompleteWithError(ex.Message);
                });
            }
            catch (Exception ex)
            {
                // Any other exception, including the argument checks above, ends the command with
                // its message.
                await DispatcherHelper.Instance.RunAsync(() =>
                {
                    _logger.Warn(ex, $"Исключение при выполнении команды {command.CommandId}");
                    command.CompleteWithError(ex.Message);
                });
            }
            finally
            {
                // The slot is released first so the next waiting command can proceed. Queued
                // commands keep _commands non-empty, so the scanner stays stopped until the last
                // one finishes.
                if (isRunning) _oneAtATime.Release();
                _commands.Remove(command);
                if (_commands.Count == 0)
                {
                    _mb03ScannerManager.StartIfNeed();
                }
            }
        }

        private async Task<(Dp01Config config, int someId)> GetPinCodeFromHopeSql(Command command, Progress<MyProgress> progress)
        {
            ArgumentNullException.ThrowIfNull(command.Config);

            var (pin, someId) = await _hopeSql.GetPinCodeAsync(command.Config.GetSerialNumber(), progress, command.CancellationTokenSource.Token);
            // The fetched pin is also stored on the device through UpdateValueByUser.
            command.Device.PinCode.UpdateValueByUser(pin);
            var newConfig = Dp01ConfigFactory.Create(command.Config.GetSerialNumber(), pin);
            return (newConfig, someId);
        }

        private readonly bool _isFactoryMode;
        private readonly HopeSqlStoredProcInvoker _hopeSql;
        private readonly IDpConfigurer _dpConfigurer;
        private readonly Mb03ScannerManager _mb03ScannerManager;
        private readonly List<Command> _commands = new List<Command>();
        private readonly SemaphoreSlim _oneAtATime = new(1, 1);
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
