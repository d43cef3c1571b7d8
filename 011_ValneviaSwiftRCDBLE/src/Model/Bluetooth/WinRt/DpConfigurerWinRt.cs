/*
 * Reads or writes a Dp01Config over Bluetooth LE through one fixed GATT service and
 * characteristic. Read and Write run the same sequence: create the device from its id, connect,
 * poll for primary services, find the characteristic, subscribe to its notifications, and require
 * the first notification to be a connection-opened reply before sending one command. Outgoing
 * commands are framed with BravivioProtocol.Wrap, and replies are unframed with UnWrap before
 * Dp01Commands interprets them. The only state the calls share is the logger, and each call
 * disconnects in a finally block whenever a device object was created.
 */
using InTheHand.Bluetooth;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Proto;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.WinRt
{
    /// <summary>
    /// Holds no connection between calls, so each Read or Write opens its own connection and closes
    /// it again.
    /// </summary>
    class DpConfigurerWinRt
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Upper bound on service-discovery passes. The loop trace below shows how the fifth pass
        /// behaves.
        /// </summary>
        private const int MaxCountOfTryGetServices = 5;

        /// <summary>
        /// Returns the config parsed from the device's reply to ReadConfig. A missing service or
        /// characteristic, or a wrong greeting, throws DeviceResponseException. Cancellation throws
        /// OperationCanceledException, and a reply that never arrives fails inside
        /// WithCancellationAndTimeout.
        /// </summary>
        public async Task<Dp01Config> Read(
            DeviceIdenity myDevice,
            IProgress<MyProgress> progress,
            CancellationToken cancellationToken)
        {
            // Read once at the start of each call. The same value bounds each of the two reply
            // waits separately, so a slow device can use up to twice this time in total.
            var timeout = MySettings.Instance.WaitDeviceResponseTimeoutForWinRT;

            // Declared outside the try so that finally can reach it. If FromIdAsync throws, it
            // stays null and the null-conditional call skips the disconnect.
            BluetoothDevice? device = null;
            try
            {
                progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.1, "Создание объекта устройства"));
                device = await BluetoothDevice.FromIdAsync(myDevice.Id).WithCancellation(cancellationToken);
                // The token is checked after each awaited step, so a cancellation that arrives
                // just as a step completes stops the sequence before the next device operation.
                cancellationToken.ThrowIfCancellationRequested();

                progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.2, "Подключение"));
                _logger.Trace($"Чтение. Подключение к {myDevice}");

                await device.Gatt.ConnectAsync().WithCancellation(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var tryCount = 1;
                List<GattService> services;

                // Pass counting, traced: tryCount starts at 1, and each pass increments it inside
                // the progress message. After four empty results, the fifth pass raises it to 6.
                // The limit check runs before the while condition, so that pass throws whatever
                // its fetch returned, and the failure log reports 6.
                do
                {
                    _logger.Trace($"{myDevice}. Получаю сервисы. Попытка {tryCount}");
                    progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.3, $"Получаю сервисы. Попытка {tryCount++}"));
                    services = await device.Gatt.GetPrimaryServicesAsync().WithCancellation(cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();
                    if (tryCount > MaxCountOfTryGetServices)
                    {
                        _logger.Trace($"{myDevice}. Не удалось получить сервисы за {tryCount} попыток");

                        throw new DeviceResponseException("Не удалось получить сервисы");
                    }
                }
                while (services!.Count == 0);

                tryCount = 0;

                var serviceId = BluetoothUuid.GetService("4880c12c-fdcb-4077-8920-a450d7f9b907");
                // FirstOrDefault yields null when no primary service has the expected UUID, and
                // the check below turns that into an exception.
                var service = services.FirstOrDefault((x) => x.Uuid == serviceId);

                if (service == null)
                {
                    _logger.Trace($"{myDevice}. Сервис {serviceId} не обнаружен");
                    throw new DeviceResponseException("Сервис не обнаружен");
                }

                progress.Report(MyProgress.Of(CommandState.Polling, 0.4, "Получаю характеристику"));
                var charId = BluetoothUuid.GetCharacteristic("fec26ec4-6d71-4442-9f81-55bc21d658d6");
                GattCharacteristic characteristic = await service.GetCharacteristicAsync(charId);

                cancellationToken.ThrowIfCancellationRequested();

                // A null result means the service exposes no characteristic with this UUID.
                if (characteristic == null)
                {
                    _logger.Trace($"{myDevice}. Характеристика {charId} не обнаружен");
                    throw new DeviceResponseException("Характеристика не обнаружена");
                }

                _logger.Trace($"{myDevice}. Подписываюсь на нотификации");
                progress.Report(MyProgress.Of(CommandState.Polling, 0.5, "Подписываюсь на нотификации"));
                // The wrapper's scope is the try block, so it is disposed when the try block
                // exits, before finally disconnects the device.
                using var charWrapper = new NotificationEventTaskWrapper(characteristic);
                await charWrapper.StartAsync();
                cancellationToken.ThrowIfCancellationRequested();

                _logger.Trace($"{myDevice}. Жду ответа от ДП-01");
                progress.Report(MyProgress.Of(CommandState.Polling, 0.54, "Жду ответа от ДП-01"));
                // The first notification after subscribing is treated as the device's greeting. It
                // must pass IsConnectionOpenedResponse before anything is written, so a wrong
                // first message ends the call without sending any command.
                var result = await charWrapper.GetResponoseAsync().WithCancellationAndTimeout(cancellationToken, timeout);
                _logger.Trace($"{myDevice}. R: {BitConverter.ToString(result)}");
                progress.Report(MyProgress.Of(CommandState.Polling, 0.58, "R: " + BitConverter.ToString(result)));
                // Reassigned only after logging, so the log and progress show the framed bytes as
                // received while the check sees the unframed payload.
                result = BravivioProtocol.UnWrap(result);

                if (!Dp01Commands.IsConnectionOpenedResponse(result))
                {
                    _logger.Trace($"{myDevice}. Получен неправильный ответ при открытии соединения");
                    throw new DeviceResponseException("Получен неправильный ответ при открытии соединения");
                }

                progress.Report(MyProgress.Of(CommandState.Polling, 0.6, "Отправляю команду на чтение конфигурации"));

                _logger.Trace($"{myDevice}. Отправляю команду на чтение конфигурации");

                byte[] command = BravivioProtocol.Wrap(Dp01Commands.ReadConfig);

                progress.Report(MyProgress.Of(CommandState.Polling, 0.65, "T: " + BitConverter.ToString(command)));
                _logger.Trace($"{myDevice}. T: {BitConverter.ToString(command)}");

                // The reply does not come back from this write call. It arrives as a notification
                // on the same characteristic and is read through charWrapper below.
                await characteristic.WriteValueWithResponseAsync(command);
                cancellationToken.ThrowIfCancellationRequested();

                progress.Report(MyProgress.Of(CommandState.Polling, 0.7, "Ожидаю ответа"));
                _logger.Trace($"{myDevice}. Ожидаю ответа");

                // This wait gets a fresh timeout of its own and does not share the budget of the
                // greeting wait.
                result = await charWrapper.GetResponoseAsync().WithCancellationAndTimeout(cancellationToken, timeout);
                progress.Report(MyProgress.Of(CommandState.Polling, 0.75, "R: " + BitConverter.ToString(result)));
                _logger.Trace($"{myDevice}. R: {BitConverter.ToString(result)}");

                cancellationToken.ThrowIfCancellationRequested();
                result = BravivioProtocol.UnWrap(result);

                // Interpretation of the payload is left to Dp01Commands. Anything it throws on
                // malformed data propagates after finally has run.
                var config = Dp01Commands.ParseReadConfigResponse(result);

                progress.Report(MyProgress.Of(CommandState.Polling, 1, "Конфигурация считана"));
                _logger.Trace($"{myDevice}. Конфигурация считана: {config}");

                return config;
            }
            finally
            {
                // Any exception from disconnecting is swallowed so that it cannot replace the
                // exception or the config already coming out of the try block.
                try
                {
                    // Disconnect is a synchronous call. Task.Run moves it to a thread-pool thread
                    // and lets finally await its completion.
                    await Task.Run(() =>
                    {
                        device?.Gatt.Disconnect();
                    });
                }
                catch
                {
                    ;
                }
            }
        }

        /// <summary>
        /// Completes only when the device's reply to the write command passes IsWriteSuccess.
        /// Otherwise it throws the same kinds of exceptions as Read. Here the StartAsync
        /// subscription is also bound to the token.
        /// </summary>
        public async Task Write(
            DeviceIdenity myDevice,
            Dp01Config config,
            IProgress<MyProgress> progress,
            CancellationToken cancel
        )
        {
            var timeout = MySettings.Instance.WaitDeviceResponseTimeoutForWinRT;
            // Validation runs before any Bluetooth work, so an invalid config never causes a
            // connection to be opened.
            if (!config.IsValid())
            {
                throw new ValidationException("Конфигурация не валидная. Её нельзя записывать");
            }
            // Kept outside the try for the same reason as in Read: finally disconnects it only if
            // FromIdAsync succeeded.
            BluetoothDevice? device = null;

            try
            {
                progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.1, "Создание объекта устройства"));
                device = await BluetoothDevice.FromIdAsync(myDevice.Id).WithCancellation(cancel);
                cancel.ThrowIfCancellationRequested();

                progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.2, "Подключение"));
                _logger.Trace($"Запись. Подключение к {myDevice}");
                await device.Gatt.ConnectAsync().WithCancellation(cancel);
                cancel.ThrowIfCancellationRequested();

                var tryCount = 1;
                List<GattService> services;

                // Uses the same bound and counting as the Read loop: the fifth pass throws with
                // tryCount at 6.
                do
                {
                    _logger.Trace($"{myDevice}. Получаю сервисы. Попытка {tryCount}");
                    progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.3, $"Получаю сервисы. Попытка {tryCount++}"));
                    services = await device.Gatt.GetPrimaryServicesAsync().WithCancellation(cancel);
                    if (tryCount > MaxCountOfTryGetServices)
                    {
                        _logger.Trace($"{myDevice}. Не удалось получить сервисы за {tryCount} попыток");

                        throw new DeviceResponseException("Не удалось получить сервисы");
                    }
                }
                while (services!.Count == 0);

                tryCount = 0;

                var serviceId = BluetoothUuid.GetService("4880c12c-fdcb-4077-8920-a450d7f9b907");
                // A null result here leads to the "service not found" exception below.
                var service = services.FirstOrDefault((x) => x.Uuid == serviceId);

                if (service == null)
                {
                    _logger.Trace($"{myDevice}. Сервис {serviceId} не обнаружен");
                    throw new DeviceResponseException("Сервис не обнаружен");
                }

                progress.Report(MyProgress.Of(CommandState.Polling, 0.4, "Получаю характеристику"));
                var charId = BluetoothUuid.GetCharacteristic("fec26ec4-6d71-4442-9f81-55bc21d658d6");
                GattCharacteristic characteristic = await service.GetCharacteristicAsync(charId);
                cancel.ThrowIfCancellationRequested();

                if (characteristic == null)
                {
                    _logger.Trace($"{myDevice}. Характеристика {charId} не обнаружен");
                    throw new DeviceResponseException("Характеристика не обнаружена");
                }
                progress.Report(MyProgress.Of(CommandState.Polling, 0.5, "Подписываюсь на нотификации"));
                _logger.Trace($"{myDevice}. Подписываюсь на нотификации");
                using var charWrapper = new NotificationEventTaskWrapper(characteristic);
                // Subscribing must finish before the greeting wait, because that wait reads from
                // this wrapper's notifications.
                await charWrapper.StartAsync().WithCancellation(cancel);
                cancel.ThrowIfCancellationRequested();

                progress.Report(MyProgress.Of(CommandState.Polling, 0.55, "Ожидаю подтверждения девайса"));
                _logger.Trace($"{myDevice}. Жду ответа от ДП-01");
                // As in Read, the first notification must be the connection-opened reply before
                // the write command is sent.
                var result = await charWrapper.GetResponoseAsync().WithCancellationAndTimeout(cancel, timeout);
                progress.Report(MyProgress.Of(CommandState.Polling, 0.55, "R: " + BitConverter.ToString(result)));
                _logger.Trace($"{myDevice}. R: {BitConverter.ToString(result)}");

                result = BravivioProtocol.UnWrap(result);

                if (!Dp01Commands.IsConnectionOpenedResponse(result))
                {
                    _logger.Trace($"{myDevice}. Получен неправильный ответ при открытии соединения");
                    throw new DeviceResponseException("Получен неправильный ответ при открытии соединения");
                }

                progress.Report(MyProgress.Of(CommandState.Polling, 0.6, "Отправляю команду на запись конфигурации"));
                _logger.Trace($"{myDevice}. Отправляю команду на запись конфигурации {config}");
                // GetCommandWriteConfig builds the payload from the validated config, and Wrap
                // then frames it for transmission.
                byte[] command = BravivioProtocol.Wrap(Dp01Commands.GetCommandWriteConfig(config));
                progress.Report(MyProgress.Of(CommandState.Polling, 0.65, "T: " + BitConverter.ToString(command)));
                _logger.Trace($"{myDevice}. T: {BitConverter.ToString(command)}");
                await characteristic.WriteValueWithResponseAsync(command);
                cancel.ThrowIfCancellationRequested();

                progress.Report(MyProgress.Of(CommandState.Polling, 0.7, "Ожидаю ответа"));
                _logger.Trace($"{myDevice}. Ожидаю ответа");
                // The device's verdict on the write arrives as the next notification, bounded by
                // its own timeout.
                result = await charWrapper.GetResponoseAsync().WithCancellationAndTimeout(cancel, timeout);
                progress.Report(MyProgress.Of(CommandState.Polling, 0.75, "R: " + BitConverter.ToString(result)));
                _logger.Trace($"{myDevice}. R: {BitConverter.ToString(result)}");

                // The reply is unwrapped inline, so the log above keeps the framed bytes. A reply
                // that fails IsWriteSuccess throws, and the success progress is never reported.
                if (!Dp01Commands.IsWriteSuccess(BravivioProtocol.UnWrap(result)))
                {
                    _logger.Trace($"{myDevice}. Устройство отвергло запись");
                    throw new DeviceResponseException("Устройство отвергло запись");
                }

                progress.Report(MyProgress.Of(CommandState.Polling, 1, "Конфигурация успешно записана"));
                _logger.Trace($"{myDevice}. Конфигурация успешно записана");
            }
            finally
            {
                // As in Read, disconnect errors are discarded so that a failure from the write
                // sequence is the one the caller sees.
                try
                {
                    await Task.Run(() =>
                    {
                        device?.Gatt.Disconnect();
                    });
                }
                catch
                {
                    ;
                }
            }
        }
    }
}
