using Valnevia.Hawk.Connections.MB03.Enums;
using Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
using Valnevia.Hawk.Connections.MB03.Models;
using Valnevia.Hawk.Connections.MB03.Models.Protocol;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee;
using Valnevia.Hawk.Connections.MB03.Models.ZigBee;
using Valnevia.Hawk.Extensions;
using Valnevia.Hawk.Connections.MB03.Properties;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FrameHeader = Valnevia.Hawk.Connections.MB03.Models.FrameHeader;

namespace Valnevia.Hawk.Connections.MB03;

/// <summary>
/// Драйвер МБ03 для протокола ZigBee
/// </summary>
internal sealed partial class MB03ZigBeeDriver
{
    private RouteSettings? _settings;                           // Настройки маршрута подключения
    private NetworkSettings? _networkSettings;                  // Настройки подключения в сеть

    private readonly IMB03DriverInternal _driver;               // Родитель       
    private readonly ILogger _logger;                           // Логгер

    private bool _isCoordinator;                                // Это координатор
    /// <summary>
    /// Written from event handlers and read after awaits in the join, leave and destroy paths, so
    /// it is volatile; it is the only flag of the three that is.
    /// </summary>
    private volatile bool _inNetwork;                           // В сети
    private bool _needLeaveNetwork;                             // Нужно выйти из сети

    private NetworkInfo? _networkState;                         // Состояние сети

    /// <summary>
    /// Both event flags are set by the incoming-event handlers and cleared just before a command is
    /// sent, so a set flag means the event arrived after that send.
    /// </summary>
    private volatile bool _networkCrushedReceived;              // Получено событие о разрушении сети
    private volatile bool _networkStateChangedReceived;         // Получено событие о смене статуса сети

    private ushort? _appAddress;                                // Прикладной адрес
    private ushort? _zigbeeAddress;                             // ZigBee адрес

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="driver"></param>
    /// <param name="logger"></param>
    internal MB03ZigBeeDriver(IMB03DriverInternal driver, ILogger logger)
    {
        _driver = driver;
        _logger = logger;
    }

    /// <summary>
    /// Устанавливает маршрут работы
    /// </summary>
    /// <param name="settings">Настройки маршрута</param>
    internal void SetRouteSettings(RouteSettings settings)
    {
        _settings = settings;
    }

    /// <summary>
    /// Сбрасывает в исходное состояние, для повторной проверки сети
    /// </summary>
    internal void ResetReceived()
    {
        // With this false, CheckAndStartNetworkAsync no longer takes its early return and asks the
        // module for network info.
        _inNetwork = false;
        _zigbeeAddress = null;
    }

    /// <summary>
    /// Устанавливает параметры входа в сеть
    /// </summary>
    internal async Task<ConnectionResult> SetNetworkParamsAsync(NetworkSettings networkSettings, CancellationToken cancellation)
    {
        // Settings are stored before the check, because IsRequiredNetwork compares the module's
        // state against them and StartNetworkAsync sends them.
        _networkSettings = networkSettings;
        return await CheckAndStartNetworkAsync(cancellation, true).ConfigureAwait(false);
    }

    /// <summary>
    /// Возвращает информацию по текущей сети
    /// </summary>
    ///  <param name="cancellation">Токен отмены</param>
    internal async Task<NetworkInfoResult> GetNetworkInfoAsync(CancellationToken cancellation)
    {
        using var buffers = new Buffers();

        // Получаем информацию о сети
        var result = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeNetworkInfoGet, WirelessType.WIRELESS_ZIGBEE, ReadOnlyMemory<byte>.Empty, buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (result.Result != ConnectionResult.Ok)
            return new(result.Result);

        // On a reply the parser rejects, the cached state keeps its old value.
        if (!ProcessNetworkInfo(MB03Driver.ExtractData(result.Reply), out var networkState))
            return new NetworkInfoResult(ConnectionResult.Error, null);

        _networkState = networkState;

        return new NetworkInfoResult(ConnectionResult.Ok, networkState);
    }

    /// <summary>
    /// Возвращает информацию по соседям устроства
    /// </summary>
    /// <param name="progress">Процесс выполнения</param>
    /// <param name="cancellation">Токен отмены</param>
    internal async IAsyncEnumerable<NeighborResult> GetNeighborAsync(IProgress progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        // Runs the check without force, so listing neighbours never starts a join; if the node is
        // out of the network the caller gets one Error item.
        var connectionResult = await CheckNetworkAsync(cancellation).ConfigureAwait(false);
        if (connectionResult != ConnectionResult.Ok || !_inNetwork)
        {
            _logger.LogError("МБ03 не в сети");
            yield return new(ConnectionResult.Error);
            yield break;
        }

        using var buffers = new Buffers();

        // Both counters are bytes, so only indexes 0..255 can be requested.
        byte i = 0;             // Текущий индекс
        // The total is not known until the first parsed reply, so it starts at zero; the do/while
        // always sends at least the request for index 0.
        byte cntNeighbors = 0;  // Всего соседей

        var neighbors = new List<Neighbor>();

        progress.Notify(Resources.NeighborGet);

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace(Resources.NeighborGet);

        do
        {
            // Получаем информацию
            var buffer = buffers.Request.Span;
            // The request is a single byte holding the neighbour index.
            buffer[0] = i;

            var receiveResult = await _driver
                .SendCommandAsync(MB03Command.cmdZigBeeNeighborGet, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..sizeof(byte)], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
                .ConfigureAwait(false);
            if (receiveResult.Result != ConnectionResult.Ok)
            {
                yield return new(receiveResult.Result);
                yield break;
            }
            // Replies that fail to parse are skipped, and the index still advances.
            if (ProcessNeighbor(receiveResult.Reply.Span, out var foundedNeighbor))
            {
                neighbors.Add(foundedNeighbor.Value);   
                // Only the first parsed reply sets the total; later counts are ignored.
                if (cntNeighbors == 0)
                    cntNeighbors = foundedNeighbor.Value.Count;
                // The neighbour phase fills progress from 0 to 0.5. For example, index 2 of 4
                // gives 2 / 8 = 0.25.
                progress.Notify(i / (cntNeighbors * 2.0));
            }
        } while (++i < cntNeighbors);

        // Выдаем первый результат
        progress.Notify(0.5, Resources.AppAddressRequest);

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace(Resources.AppAddressRequest);

        // Нетрудно догадаться, что прикладной адрес координатора известен, но не будем
        // особо выпендриваться и всем циклом будем выполнять запросы адресов 
        Neighbor? coordinator = null;

        // Address 0 marks the coordinator among the neighbours.
        foreach (var neighbor in neighbors)
            if (neighbor.Address == 0)
            {
                coordinator = neighbor;
                break;
            }

        bool breakProcess = false;
        bool needManualAddCoordinator = false;
        if (!coordinator.HasValue)
        {
            // When the coordinator is not among the neighbours, a default Neighbor, assumed to
            // have address 0, is appended so its application address is still requested. It is
            // never yielded; the loop stops on it at the check below.
            neighbors.Add(new Neighbor());
            needManualAddCoordinator = true;
        }

        // The total now includes the appended entry and drives the second half of the progress,
        // from 0.5 to 1.
        cntNeighbors = (byte)neighbors.Count;    
        i = 0;

        foreach (var neighbor in neighbors)
        {
            var appAddressResult = await GetAppAddressAsync(neighbor.Address, cancellation).ConfigureAwait(false);
            // Only cancellation stops the listing. Any other failed lookup is still yielded as Ok,
            // paired with whatever address the failed result holds.
            if (appAddressResult.Result == ConnectionResult.Canceled)
            {
                yield return new(appAddressResult.Result);
                breakProcess = true;
                break;
            }

            // Progress for item i is 0.5 + (i + 1) / (2 * total); with 3 entries, the first gives
            // 0.5 + 1/6.
            progress.Notify(0.5 + (i + 1) / (cntNeighbors * 2.0));

            // Stops on the appended coordinator entry after its request has been sent and progress
            // updated; that entry is not returned.
            if (neighbor.Address == 0 && needManualAddCoordinator)
                break;

            yield return new(ConnectionResult.Ok, (neighbor, appAddressResult.Address));

            ++i;
        }
        if (breakProcess)
            yield break;
    }

    #region Проверка сети 

    /// <summary>
    /// Проверяет статус в сети
    /// </summary>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<ConnectionResult> CheckNetworkAsync(CancellationToken cancellation)
    {
        return await CheckAndStartNetworkAsync(cancellation, false).ConfigureAwait(false);
    }

    /// <summary>
    /// Проверяет статус в сети и выполняет вход в сеть при необходимости
    /// </summary>
    /// <param name="cancellation">Токен отмены</param>
    /// <param name="force">Выполнить попытку входа в сеть</param>
    /// <returns></returns>
    private async Task<ConnectionResult> CheckAndStartNetworkAsync(CancellationToken cancellation, bool force = true)
    {
        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("Проверка статуса в сети...");

        // В общем если это координатор, или вошли в сеть с текущими параметрами, то выходим позитивно
        if (_inNetwork)
            return ConnectionResult.Ok;

        // Reset before the check because IsRequiredNetwork only ever sets it to true, and a value
        // left over from an earlier call must not trigger a leave.
        _needLeaveNetwork = false;

        using var buffers = new Buffers();

        // Получаем информацию о сети
        var result = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeNetworkInfoGet, WirelessType.WIRELESS_ZIGBEE, ReadOnlyMemory<byte>.Empty, buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (result.Result != ConnectionResult.Ok)
        {
            _logger.LogError("Не смогли получить информацию о сети");
            return result.Result;
        }

        // On a reply that fails to parse, this returns Error without trying to join, even when
        // forced.
        if (!ProcessNetworkInfo(MB03Driver.ExtractData(result.Reply), out var networkState))
            return ConnectionResult.Error;

        // Если состояние не сооветствует заданному и сеть так или иначе можно изменить
        // То выполняем вход с новыми параметрами
        if (IsRequiredNetwork(networkState.Value))
            return ConnectionResult.Ok;

        // Without force, a network that does not match is reported as Error and left unchanged.
        if (!force)
            return ConnectionResult.Error;

        // Если состояние сети координатора не в покое (отключен) - разрушаем
        // К этому броску тоже нужно подготовиться. Но такое только для координатора
        if (_needLeaveNetwork && !await LeaveNetworkAsync(cancellation).ConfigureAwait(false))
            return ConnectionResult.Error;

        return await StartNetworkAsync(cancellation).ConfigureAwait(false) 
            ? ConnectionResult.Ok : ConnectionResult.Error;
    }

    /// <summary>
    /// Начинает вход в сеть
    /// </summary>
    /// <param name="cancellation">Токен отмены</param>
    /// <returns></returns>
    private async Task<bool> StartNetworkAsync(CancellationToken cancellation)
    {
        // Joining needs settings; without them this returns false, before anything is sent.
        if (_networkSettings == null)
        {
            _logger.LogError("На заданы параметры входа в сеть");
            return false;
        }

        using var buffers = new Buffers(Unsafe.SizeOf<NetworkStart>());
        var packet = new NetworkStart(_networkSettings);
        buffers.Request.SetValue(packet);

        var cntData = Unsafe.SizeOf<NetworkStart>();

        // Проверку будем выполнять в ответ на событие старта сети
        _networkStateChangedReceived = false;

        var receiveResult = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeNetworkStart, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..cntData], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
        {
            _logger.LogError("Не смогли войти в сеть");
            return false;
        }

        // А события бывают разные и даже самое первое когда драйвер еще не заработал
        // Мы можем оказаться в строке ожидания прежде чем оно там появится
        if (_networkStateChangedReceived)
            return _inNetwork;

        // Waits up to 10 seconds for the state-change event that follows a start command.
        receiveResult = await _driver
            .WaitAnswerAsync(MB03Command.evZigBeeNetworkStateChanged, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(10), cancellation)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
        {
            _logger.LogTrace("Нет события о смене статуса сети");
            return false;
        }

        ProcessNetworkStateChanged(MB03Driver.ExtractData(receiveResult.Reply));

        return _inNetwork;
    }

    /// <summary>
    /// Выходит из сети
    /// </summary>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<bool> LeaveNetworkAsync(CancellationToken cancellation)
    {
        // Пытаемся выйти из сети и ждем события, что состояние сети изменилось
        if (_isCoordinator)
            return await CrushNetworkAsync(cancellation);

        using var buffers = new Buffers();

        // State is cleared before the leave is sent, so a failed leave still leaves the driver
        // marked out of the network.
        _inNetwork = false;
        _networkStateChangedReceived = false;
        _networkState = null;

        var receiveResult = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeNetworkLeave, WirelessType.WIRELESS_ZIGBEE, ReadOnlyMemory<byte>.Empty, buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
            return false;

        // А события бывают разные и даже самое первое когда драйвер еще не заработал
        // Мы можем оказаться в строке ожидания прежде чем оно там появится
        if (!_networkStateChangedReceived)
        {

            receiveResult = await _driver
                .WaitAnswerAsync(MB03Command.evZigBeeNetworkStateChanged, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(10), cancellation)
                .ConfigureAwait(false);
            if (receiveResult.Result != ConnectionResult.Ok)
            {
                _logger.LogTrace("Нет события о смене статуса сети");
                return false;
            }

            ProcessNetworkStateChanged(MB03Driver.ExtractData(receiveResult.Reply));
        }

        return true;
    }

    /// <summary>
    /// Событие о разрушении сети
    /// </summary>
    internal void NetworkCrushedReceived()
    {
        // The handler clears the resolved address, so the next send looks the node address up
        // again.
        _networkCrushedReceived = true;
        _zigbeeAddress = null;
    }

    /// <summary>
    /// Было получено событие о смене статуса сети
    /// </summary>
    /// <param name="data"></param>
    internal void NetworkStateChangedReceived(ReadOnlySpan<byte> data)
    {
        // The state goes in before the flag: a waiter that sees the flag reads the new state.
        ProcessNetworkStateChanged(data);
        _networkStateChangedReceived = true;
        _zigbeeAddress = null; // при смене статуса сброс адреса
    }

    /// <summary>
    /// Выполняет разрушение сети
    /// </summary>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<bool> CrushNetworkAsync(CancellationToken cancellation)
    {
        using var buffers = new Buffers();

        // Отправляем запрос и ожидаем два события
        // 1) evZigBeeNetworkCrushed - Разрушена ZigBee сеть
        // После получения этого события отправляется еще одно
        // 2) evZigBeeNetworkStateChanged - Изменилось состояния ZigBee сети
        // В итоге по нему и получим новое состояние сети
        // Этот пакет может прибыть до второго события и мы его обработаем
        // Если события таймаутнут или будут с ошибками - ждем в течении 10-ти секунд событие
        // о смене состояния сети 
        _networkStateChangedReceived = _networkCrushedReceived = false;
        _networkState = null;

        var receiveResult = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeNetworkCrush, WirelessType.WIRELESS_ZIGBEE, ReadOnlyMemory<byte>.Empty, buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
            return false;

        // А события бывают разные и даже самое первое когда драйвер еще не заработал
        // Мы можем оказаться в строке ожидания прежде чем оно там появится
        if (!_networkCrushedReceived)
        {
            // Сеть у нас разрушена и мы получаем события через порт
            receiveResult = await _driver
                .WaitAnswerAsync(MB03Command.evZigBeeNetworkCrushed, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(90), cancellation)
                .ConfigureAwait(false);
            if (receiveResult.Result != ConnectionResult.Ok)
            {
                _logger.LogTrace("Нет события о разрушении сети");
                return false;
            }

            var r = receiveResult.Reply;
            var header = r.Span.PeekValue<FrameHeader>();
            // The wait can return a state-change event in place of the destroy event. That event
            // already carries the new state, so no second wait is needed.
            if (header.Command == MB03Command.evZigBeeNetworkStateChanged)
            {
                ProcessNetworkStateChanged(MB03Driver.ExtractData(receiveResult.Reply));
                return true;
            }
        }

        // А события бывают разные и даже самое первое когда драйвер еще не заработал
        // Мы можем оказаться в строке ожидания прежде чем оно там появится
        if (!_networkStateChangedReceived)
        {
            receiveResult = await _driver
                .WaitAnswerAsync(MB03Command.evZigBeeNetworkStateChanged, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(10), cancellation)
            .ConfigureAwait(false);
            if (receiveResult.Result != ConnectionResult.Ok)
            {
                _logger.LogTrace("Нет события о смене статуса сети");
                return false;
            }

            ProcessNetworkStateChanged(MB03Driver.ExtractData(receiveResult.Reply));
        }
        return true;
    }

    /// <summary>
    /// Соответствует ли текущее состояние сети требуемому
    /// </summary>
    /// <param name="networkInfo">Состояние сети</param>
    private bool IsRequiredNetwork(in NetworkInfo networkInfo)
    {
        // Все же нам нужно проверить на предмет того, что состояние не в покое
        // Там, судя по описанию, такие варианта вход в сеть и энергетическое сканирование
        // Если состояние не покоится - надо покоится
        if (networkInfo.NodeState != NodeStatus.Offline && networkInfo.NodeState != NodeStatus.OutProcessing)
            _needLeaveNetwork = true;

        // Если параметры входа в сеть не заданы - то вроде как любой будет ОК
        if (_networkSettings == null)
            return true;

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("\r\nЗаданные параметры входа в сеть: {NetworkSettings}", _networkSettings);

        // Recorded before the comparison so that a later leave knows whether the network must be
        // destroyed instead.
        _isCoordinator = networkInfo.NodeType == NodeType.Coordinator;

        // Если они задаыны - тогда проверяем по тому, что заданно
        if (networkInfo.Panid != _networkSettings.PanId ||
            networkInfo.ChannelNumber != _networkSettings.ChannelNumber ||
            networkInfo.NodeType != _networkSettings.NodeType ||
            networkInfo.TxPower != _networkSettings.TxPower ||
            (networkInfo.ChannelMask & _networkSettings.ChannelMask) != _networkSettings.ChannelMask)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("Параметры сети не совпадают с заданными");
            return false;
        }

        // Matching parameters count only while the node is active. An idle node with the right
        // settings returns false, and a forced check then tries a join.
        return _inNetwork = (networkInfo.NodeState != NodeStatus.Offline && networkInfo.NodeState != NodeStatus.OutProcessing);
    }

    /// <summary>
    /// Возвращает ZigBee адрес по прикладному
    /// </summary>
    /// <param name="appAddress">Прикладной адрес</param>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<AddressRequestResult> GetZigBeeAddressAsync(ushort appAddress, CancellationToken cancellation)
    {
        var connectionResult = await CheckNetworkAsync(cancellation).ConfigureAwait(false);
        if (connectionResult != ConnectionResult.Ok || !_inNetwork)
        {
            _logger.LogError("МБ03 не в сети");
            return new AddressRequestResult(ConnectionResult.Error, null);
        }

        using var buffers = new Buffers(sizeof(ushort));

        // Получаем информацию
        var request = buffers.Request.Span;
        request.WriteValue(appAddress);
        var receiveResult = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeAddressRequest, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..sizeof(ushort)], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
            return new(receiveResult.Result);

        var reply = MB03Driver.ExtractData(receiveResult.Reply);

        // The address in the reply is read byte-reversed, so its byte order is the opposite of the
        // request's.
        return new AddressRequestResult(ConnectionResult.Ok, reply.ReadValue<Reversed<ushort>>());
    }

    /// <summary>
    /// Возвращает прикладной адрес по ZigBee
    /// </summary>
    /// <param name="zigBeeAddress">ZigBee адрес</param>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<AddressRequestResult> GetAppAddressAsync(ushort zigBeeAddress, CancellationToken cancellation)
    {
        using var buffers = new Buffers(sizeof(ushort));

        // Получаем информацию
        var request = buffers.Request.Span;
        request.WriteValue(zigBeeAddress);
        var receiveResult = await _driver
            .SendCommandAsync(MB03Command.cmdZigBeeRemoteAppAddressRequest, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..sizeof(ushort)], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        if (receiveResult.Result != ConnectionResult.Ok)
            return new(receiveResult.Result);

        var reply = MB03Driver.ExtractData(receiveResult.Reply);

        // Byte-reversed read, the same as for the ZigBee address lookup.
        return new AddressRequestResult(ConnectionResult.Ok, reply.ReadValue<Reversed<ushort>>());
    }

    /// <summary>
    /// Пытается выполнить подключение к узлу
    /// </summary>
    /// <param name="appAddress">Прикладной адрес</param>
    /// <param name="cancellation">Токен отмены</param>
    internal async Task<AddressRequestResult> TryConnectAsync(ushort appAddress, CancellationToken cancellation)
    {
        // Checks without force, so connecting never starts a join.
        var connectionResult = await CheckNetworkAsync(cancellation).ConfigureAwait(false);
        if (connectionResult != ConnectionResult.Ok || !_inNetwork)
        {
            _logger.LogError("МБ03 не в сети");
            return new AddressRequestResult(ConnectionResult.Unknown, null);
        }

        // RetryCount is used as the total number of attempts; a value of 0 or 1 still makes
        // exactly one attempt.
        var tryCount = _routeSettings.RetryCount;

        do
        {
            var addrRequResult = await GetZigBeeAddressAsync(appAddress, cancellation).ConfigureAwait(false);

            // Ok, cancellation and disconnect end the retries at once; any other result tries
            // again.
            switch (addrRequResult.Result)
            {
                // Адрес получен
                case ConnectionResult.Ok:
                // Отменен / Завершен (Прервать не можем)
                case ConnectionResult.Canceled:
                // Соединение разорвано
                case ConnectionResult.Disconnected:
                    return addrRequResult;
            }
        } while (--tryCount > 0);
        // Running out of attempts is reported as Unknown, not as the last failure.
        return (new AddressRequestResult(ConnectionResult.Unknown, null));
    }

    #endregion

    /// <summary>
    /// Выполняет асинхронную отправку и прием данных с устройства в сети ZigBee
    /// </summary>
    /// <param name="connectionName">Имя подключения</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="appAddress">Прикладной адрес</param>
    /// <param name="request">Отправляемый запрос</param>
    /// <param name="replyBuffer">Буфер приема</param>
    /// <param name="cancellation">Токен отмены</param>
    /// <param name="requestId">Идентификатор запроса</param>
    /// <param name="notifications">Интерфейс уведомлений</param>
    internal async Task<SendAndReceiveResult> SendAndReceiveAsync(
        string connectionName, string requestName, ushort appAddress, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, CancellationToken cancellation,
        long requestId, IConnectionNotifications notifications)
    {
        // Connection is only tried when no address is resolved for this application address; the
        // address it resolves is kept for the sends that follow.
        if (!_isConnected || _appAddress != appAddress)
        {
            var connectResult = await TryConnectAsync(appAddress, cancellation).ConfigureAwait(false);
            if (connectResult.Result != ConnectionResult.Ok)
                return new(connectResult.Result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, DateTimeOffset.Now);
            _zigbeeAddress = connectResult.Address;
            _appAddress = appAddress;
        }

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Выполнение запроса '{RequestName}':\r\n{Request}",
                connectionName, requestName, request.ToHex());

        return await SendAndReceiveAsync(connectionName, requestName, _zigbeeAddress!.Value, request, replyBuffer, requestId, notifications, cancellation).ConfigureAwait(false);
    }

    /// <summary>
    /// Выполняет асинхронную отправку и прием данных с устройства в сети ZigBee
    /// </summary>
    /// <param name="connectionName">Имя подключения</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="zbAddress">Адрес устройства в сети ZigBee</param>
    /// <param name="request">Отправляемый запрос</param>
    /// <param name="replyBuffer">Буфер приема</param>
    /// <param name="requestId">Идентификатор запроса</param>
    /// <param name="notifications">Интерфейс уведомлений</param>
    /// <param name="cancellation">Токен отмены</param>
    internal async Task<SendAndReceiveResult> SendAndReceiveAsync(
        string connectionName, string requestName, ushort zbAddress, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer,
        long requestId, IConnectionNotifications notifications, CancellationToken cancellation)
    {
        // RetryCount is the total number of attempts; the loop always runs at least once.
        var tryCount = _routeSettings.RetryCount;

        var requested = DateTimeOffset.Now;

        // The request buffer holds the 2-byte ZigBee address followed by the built frame, so the
        // frame must fit in the remaining 510 bytes.
        using var driverBuffers = new Buffers(512, 1);

        // Формируем кадр ZigBee
        var zigBeeRequest = driverBuffers.Request.Span;
        // WriteValue moves the span past the address, so the frame is built right after it.
        zigBeeRequest.WriteValue(zbAddress);
        var zigBeeFrame = BuildZigBeeFrameForRemoteNode(request.Span, zigBeeRequest, _logger);
        // The bytes sent are the address plus the frame, for example 2 + 20 = 22.
        var cntRequest = sizeof(ushort) + zigBeeFrame.Length;

        // Идентификатор пакета
        var packetId = 0;

        // Результат последней попытки
        var result = ConnectionResult.Ok;

        // Повтор
        do
        {
            try
            {
                // Выполняем запрос
                var packetIdCurr = ++packetId;

                // The timestamp is taken again on every attempt, so results report when the last
                // attempt was sent.
                requested = DateTimeOffset.Now;

                result = await SendDataAsync(zbAddress, driverBuffers.Request[..cntRequest], cancellation).ConfigureAwait(false);
                if (result == ConnectionResult.Canceled)
                {
                    if (notifications != null)
                        await notifications.CanceledAsync(requestId, requestName, requested).ConfigureAwait(false);
                    return new(result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
                }

                if (result == ConnectionResult.Disconnected)
                {
                    if (notifications != null)
                        await notifications.ConnectionErrorAsync(requestId, requestName, new("Disconnected")).ConfigureAwait(false);
                    return new(result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
                }

                // The sent notification goes out even when the send result was a failure other
                // than cancellation or disconnect.
                if (notifications != null)
                    await notifications.SentAsync(requestId, packetIdCurr, requestName, request, requested).ConfigureAwait(false);

                if (result != ConnectionResult.Ok)
                {
                    if (tryCount > 1 && _logger.IsEnabled(LogLevel.Trace))
                        _logger.LogTrace("{Name}: Повтор команды для запроса '{RequestName}'", connectionName, requestName);
                }
                else
                {
                    if (_logger.IsEnabled(LogLevel.Trace))
                        _logger.LogTrace("{Name}: Ожидаем данные для запроса '{RequestName}'", connectionName, requestName);

                    // Получаем результат и выходим если выполнено успешно
                    var receiveResult = await _driver
                        .WaitAnswerAsync(MB03Command.evZigBeeFrameFromRemoteNode, WirelessType.WIRELESS_ZIGBEE, replyBuffer, _routeSettings.AnswerTimeout, cancellation)
                        .ConfigureAwait(false);
                    result = receiveResult.Result;
                    if (result == ConnectionResult.Canceled)
                    {
                        if (notifications != null)
                            await notifications.CanceledAsync(requestId, requestName, requested).ConfigureAwait(false);
                        return new(result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
                    }

                    if (result == ConnectionResult.Disconnected)
                    {
                        if (notifications != null)
                            await notifications.ConnectionErrorAsync(requestId, requestName, new("Disconnected")).ConfigureAwait(false);
                        return new(result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
                    }

                    if (receiveResult.Result == ConnectionResult.Timeout)
                    {
                        if (_logger.IsEnabled(LogLevel.Trace))
                            _logger.LogTrace("{Name}: Истек таймаут ожидания ответа/Нет ответа от устройства для запроса '{RequestName}'",
                                connectionName, requestName);

                        if (notifications != null)
                            await notifications.NotAnsweredAsync(requestId, packetIdCurr, requestName, requested).ConfigureAwait(false);
                    }
                    else
                    {
                        // A frame from another address, or any other failure, is ignored without
                        // notice and the next attempt starts.
                        if (receiveResult.Result == ConnectionResult.Ok &&
                            ProcessDeviceAnswer(receiveResult.Reply, zbAddress, replyBuffer, out var readedCount))
                        {
                            var answered = DateTimeOffset.Now;

                            // The data returned is cut from the received frame, not from the
                            // reconstructed HDLC buffer, while the count is the reconstructed
                            // length.
                            var data = receiveResult.Reply[..readedCount];

                            if (_logger.IsEnabled(LogLevel.Trace))
                                _logger.LogTrace("{Name}: Получен ответ от устройства для запроса '{RequestName}' (байт: {Count})\r\n{Data}",
                                    connectionName, requestName, readedCount, data.Span.ToHex());

                            if (notifications != null)
                                await notifications.ReceivedAsync(requestId, packetIdCurr, requestName, data, answered).ConfigureAwait(false);
                            return new(ConnectionResult.Ok, data, DateTimeOffset.Now, requested);
                        }
                        else if (result == ConnectionResult.Ok)
                            result = ConnectionResult.ProtocolViolated;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Name}: Сбой при передаче / чтении данных для запроса '{RequestName}'",
                    connectionName, requestName);

                if (notifications != null)
                    await notifications.ExceptionCaughtAsync(requestId, requestName, ex).ConfigureAwait(false);
                return new(ConnectionResult.Error, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
            }
        } while (--tryCount > 0);

        // After all attempts, the result of the last one is returned.
        return new(result, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, requested);
    }

    /// <summary>
    /// Компоратор для отчетов активного сканирования
    /// </summary>
    private sealed class ActiveScanReportComparer : IEqualityComparer<ActiveScanReport>
    {
        /// <summary>
        /// Reports are equal when channel, PAN ID and extended PAN ID all match. The hash uses only
        /// the PAN ID, which agrees with that rule.
        /// </summary>
        public bool Equals(ActiveScanReport r1, ActiveScanReport r2) =>
            r1.ChannelNumber == r2.ChannelNumber && r1.PANID == r2.PANID && r1.ExtendedPANID == r2.ExtendedPANID;

        public int GetHashCode([DisallowNull] ActiveScanReport obj)
        {
            return obj.PANID;
        }
    }

    /// <summary>
    /// Возвращает результат сканирования устройства - информацию о наэнергии на каждом канале используемых радиоканалов
    /// </summary>
    /// <param name="duration">Продолжительность выполнения сканирования</param>
    /// <param name="progress">Процесс</param>
    /// <param name="cancellation">Токен отмены</param>
    internal async IAsyncEnumerable<EnergyScanResult> ZigBeeEnergyScanAsync(TimeSpan duration, IProgress progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        using var buffers = new Buffers(sizeof(byte));
        var request = buffers.Request.Span;

        var sw = Stopwatch.StartNew();
        TimeSpan timeouted;

        bool wasTimeout = false;

        var foundedReports = new HashSet<EnergyScanReport>();

        // Duration is sent as whole seconds in one byte: fractions are dropped, and values over
        // 255 wrap around.
        request[0] = (byte)duration.TotalSeconds;
        var receiveResult = await _driver
                .SendCommandAsync(MB03Command.cmdZigBeeEnergyScanStart, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..sizeof(byte)], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
                .ConfigureAwait(false);
        while (true)
        {
            receiveResult = await _driver
                .WaitAnswerAsync(MB03Command.evZigBeeEnergyScanReport, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(duration.TotalSeconds + 10), cancellation)
                .ConfigureAwait(false);
            // Any other result (a lost modem, a cancel) ends the scan with it.
            if (receiveResult.Result != ConnectionResult.Ok && receiveResult.Result != ConnectionResult.Timeout)
            {
                yield return new(receiveResult.Result);
                yield break;
            }

            // Progress is elapsed time over the requested duration, so it can go above 1 when the
            // scan runs late.
            timeouted = sw.Elapsed;

            try
            {
                // A timeout is reported, and the finally block then waits for the completion
                // event; if that arrives the scan stops, otherwise it keeps waiting for reports.
                if (receiveResult.Result == ConnectionResult.Timeout)
                {
                    wasTimeout = true;
                    yield return new(ConnectionResult.Timeout);
                }
                if (receiveResult.Result == ConnectionResult.Ok)
                {
                    var command = receiveResult.Reply.Span.PeekValue<FrameHeader>();
                    // The report wait can deliver the completion event; when it does, the scan
                    // ends without an item.
                    if (command.Command == MB03Command.evZigBeeScanComplete)
                        break;

                    var represented = command.Command == MB03Command.evZigBeeEnergyScanReport;

                    progress.Notify(timeouted.TotalSeconds / duration.TotalSeconds, represented ? Resources.EnergyScanReport : Resources.EnergyScanNotReport);

                    if (_logger.IsEnabled(LogLevel.Trace))
                        _logger.LogTrace(represented ? Resources.EnergyScanReport : Resources.EnergyScanNotReport);

                    if (represented)
                    {
                        var report = ExtractData(receiveResult.Reply.Span).ReadValue<EnergyScanReport>();
                        // The set drops repeated reports, using EnergyScanReport's own equality.
                        if (foundedReports.Add(report))
                            yield return new(ConnectionResult.Ok, report.Record);
                    }
                }
            }
            finally
            {
                // Если был таймаут - то надо избавиться от ожидающего события
                if (wasTimeout)
                {
                    receiveResult = await _driver
                        .WaitAnswerAsync(MB03Command.evZigBeeScanComplete, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(10), cancellation)
                        .ConfigureAwait(false);
                }
            }

            if (wasTimeout && receiveResult.Result == ConnectionResult.Ok)
                yield break;
        }
    }

    /// <summary>
    /// Возвращает результат сканирования устройства - информацию о устройствах сети в диапазоне каналов
    /// </summary>
    /// <param name="duration">Продолжительность выполнения сканирования</param>
    /// <param name="progress">Процесс</param>
    /// <param name="cancellation">Токен отмены</param>
    internal async IAsyncEnumerable<ActiveScanResult> ZigBeeActiveScanAsync(TimeSpan duration, IProgress progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        using var buffers = new Buffers(sizeof(byte));
        var request = buffers.Request.Span;

        var sw = Stopwatch.StartNew();
        TimeSpan timeouted;

        bool wasTimeout = false;

        var foundedReports = new HashSet<ActiveScanReport>(new ActiveScanReportComparer());

        // One-byte duration in whole seconds, truncated the same way as for the energy scan.
        request[0] = (byte)duration.TotalSeconds;
        var receiveResult = await _driver
                .SendCommandAsync(MB03Command.cmdZigBeeActiveScanStart, WirelessType.WIRELESS_ZIGBEE, buffers.Request[..sizeof(byte)], buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
                .ConfigureAwait(false);
        while (true)
        {
            receiveResult = await _driver
                .WaitAnswerAsync(MB03Command.evZigBeeActiveScanReport, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(duration.TotalSeconds + 10), cancellation)
                .ConfigureAwait(false);
            // Any other result (a lost modem, a cancel) ends the scan with it.
            if (receiveResult.Result != ConnectionResult.Ok && receiveResult.Result != ConnectionResult.Timeout)
            {
                yield return new(receiveResult.Result);
                yield break;
            }

            timeouted = sw.Elapsed;

            try
            {
                if (receiveResult.Result == ConnectionResult.Timeout)
                {
                    wasTimeout = true;
                    yield return new(ConnectionResult.Timeout);
                }
                if (receiveResult.Result == ConnectionResult.Ok)
                {
                    var command = receiveResult.Reply.Span.PeekValue<FrameHeader>();
                    if (command.Command == MB03Command.evZigBeeScanComplete)
                        break;

                    var represented = command.Command == MB03Command.evZigBeeActiveScanReport;

                    progress.Notify(timeouted.TotalSeconds / duration.TotalSeconds, represented ? Resources.ActiveScanReport : Resources.ActiveScanNotReport);

                    if (_logger.IsEnabled(LogLevel.Trace))
                        _logger.LogTrace(represented ? Resources.ActiveScanReport : Resources.ActiveScanNotReport);

                    if (represented)
                    {
                        var report = new ActiveScanReport(ExtractData(receiveResult.Reply.Span));
                        // Duplicates are dropped using the channel, PAN ID and extended PAN ID
                        // comparer.
                        if (foundedReports.Add(report))
                        {
                            // The check is at Information level, but the message is logged at
                            // Trace.
                            if (_logger.IsEnabled(LogLevel.Information))
                                _logger.LogTrace(Resources.ActiveScanedReports, foundedReports.Select(r => r.ToCompactString()));
                            yield return new(ConnectionResult.Ok, report);
                        }
                    }
                }
            }
            finally
            {
                // Если был таймаут - то надо избавиться от ожидающего события
                if (wasTimeout)
                {
                    receiveResult = await _driver
                        .WaitAnswerAsync(MB03Command.evZigBeeScanComplete, WirelessType.WIRELESS_ZIGBEE, buffers.Reply, TimeSpan.FromSeconds(10), cancellation)
                        .ConfigureAwait(false);
                }
            }

            if (wasTimeout && receiveResult.Result == ConnectionResult.Ok)
                yield break;
        }
    }

    /// <summary>
    /// Обрабатывает входящий кадр и конвертирует в HDLC согласно квалификации ZigBee
    /// </summary>
    /// <param name="frame">Входящий кадр</param>
    /// <param name="zbAddress">ZigBee адрес прибора</param>
    /// <param name="buffer">Буфер результата</param>
    /// <param name="readedCount">Количество считанных байт</param>
    private bool ProcessDeviceAnswer(ReadOnlyMemory<byte> frame, ushort zbAddress, Memory<byte> buffer, out int readedCount)
    {
        readedCount = 0;

        ReadOnlySpan<byte> src = MB03Driver.ExtractData(frame);

        // Frames shorter than the remote-node header are rejected before any field is read.
        if (src.Length < Unsafe.SizeOf<FrameRemoteNode>())
            return false;

        var frameRemoteNode = src.ReadValue<FrameRemoteNode>();

        // Адрес в сети к которому выполнен запрос и откуда пришел ответ должен
        // быть равен адресу прибора
        if (frameRemoteNode.Address != zbAddress)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("Получен кадр от устройства с неожидаемым ZigBee адресом");
            return false;
        }

        readedCount = ReconstHdlcFrameFromZigBeeRemoteNode(src, buffer, _logger);

        return true;
    }

    /// <summary>
    /// Выполняет отправлку данных устройству по сети ZigBee
    /// Отправляем независимо от состояния связи - прошлый опыт показал, как минимум 2 раза успешности из 3х
    /// То есть внутрении алгоритмы помогают быстрее сформировать сеть, на этом и сыграем
    /// </summary>
    /// <param name="zbAddress">ZigBee адрес прибора</param>
    /// <param name="data">Данные</param>
    /// <param name="cancellation">Токен отмены</param>
    private async Task<ConnectionResult> SendDataAsync(ushort zbAddress, ReadOnlyMemory<byte> data, CancellationToken cancellation)
    {
        using var buffers = new Buffers();

        var receiveResult = await _driver.
            SendCommandAsync(MB03Command.cmdZigBeeFrameToRemoteNodeSend, WirelessType.WIRELESS_ZIGBEE, data, buffers.Reply, cancellation, _routeSettings.AnswerTimeout)
            .ConfigureAwait(false);
        return receiveResult.Result;
    }

    /// <summary>
    /// Формирует кадр для отправки в сеть ZigBee
    /// </summary>
    /// <param name="src">Кадр СПОДЭС</param>
    /// <param name="dst">Буфер результата</param>
    /// <param name="logger">Логгер</param>
    internal static Span<byte> BuildZigBeeFrameForRemoteNode(ReadOnlySpan<byte> src, Span<byte> dst, ILogger logger)
    {
        if (logger.IsEnabled(LogLevel.Trace))
            logger.LogTrace("Формируем из кадра СПОДЭС/HDLC кадр для передачи ПУ по сети ZigBee");

        // Bit 3 of the second byte, inside the HDLC format field, is passed through as the unit
        // flag.
        var unitFlag = (src[1] & 8) == 8;

        // offset Первый
        var offest = 3;
        GetHdlcAddress(src[offest..], out var address, out var size);

        // A 4-byte address carries the logical part in bits 16..29 and the physical part in bits
        // 0..13. A shorter address carries the logical part in bits 8..14 and the physical part in
        // bits 0..6.
        var logAddr = size == 4 ? (ushort)((address & 0x3fff_0000) >> 16) : (ushort)((address & 0x7f00) >> 8);
        var physAddr = size == 4 ? (ushort)(address & 0x3fff) : (ushort)(address & 0x7f);

        // The source address follows the destination address; its low byte becomes the client
        // address in the header.
        GetHdlcAddress(src[(offest + size)..], out var address0, out var size0);
        var control = src[offest + size + size0];

        var cosem = new CosemHeader(physAddr, logAddr, size == 4, (byte)address0, control, unitFlag);
        if (logger.IsEnabled(LogLevel.Trace))
            logger.LogTrace(cosem.ToString());

        // Размер оставшегося кадра
        var offsetCosemData = offest + size + size0 + 1 /* 1 - control */ + 2 /* 2 - checksum */;
        // Takes off the trailing 2-byte checksum and closing flag. For example, a 20-byte frame
        // with 7 header bytes gives 20 - 7 - 3 = 10 data bytes; a frame with no data gives 0.
        var cntCosemData = src.Length > offsetCosemData + 1 ? src.Length - offsetCosemData - 2 - 1 : 0;
        if (cntCosemData > 0 && logger.IsEnabled(LogLevel.Trace))
            logger.LogTrace("cosem data, длина = {Length}:{Data}", cntCosemData, src[offsetCosemData..(offsetCosemData + cntCosemData)].ToHex());

        // WriteValue moves the local span forward, while dst keeps the start for the offset and
        // CRC.
        var local = dst;

        local.WriteValue(Models.Protocol.ZigBee.FrameHeader.Instance);

        local.WriteValue(cosem);
        if (cntCosemData != 0)
        {
            src[offsetCosemData..(offsetCosemData + cntCosemData)].CopyTo(local);
            // CopyTo does not advance the span, so it is moved forward by hand.
            local = local[cntCosemData..];
        }

        // Контрольная сумма
        // Не уверен что именно так, имеется ввиду контрольная сумма всего кадра целиком
        // Проверок не было, это только по аналогии с МБ
        const int control1 = 0;
        // The constant is an int, so four zero bytes are written.
        local.WriteValue(control1);
        var offsetChecksum = dst.GetOffset(local);

        // CRC16
        var crcValue = CrcUtils.CRC16(dst[..offsetChecksum]);
        var checkSum = new Reversed<ushort>(ref crcValue);
        local.WriteValue(checkSum);
        offsetChecksum += sizeof(ushort);

        return dst[..offsetChecksum];
    }

    /// <summary>
    /// Возвращает адрес связанного устройства
    /// </summary>
    /// <param name="logicalAddress">Логический адрес</param>
    /// <param name="physicalAddress">Физический адрес</param>
    /// <param name="addressSize">Размер адреса</param>
    private static uint GetServerAddress(uint logicalAddress, uint physicalAddress, int addressSize)
    {
        // A 1-byte address carries only the logical part.
        if (addressSize == 1)
            return logicalAddress;

        // Sizes of 2 or 3 use 7-bit parts: logical 1 with physical 17 gives (1 << 7) | 17 = 145.
        if (addressSize < 4 && physicalAddress < 128 && logicalAddress < 128)
            return (logicalAddress << 7) | physicalAddress;

        // Otherwise 14-bit parts are used. uint.MaxValue means a part is out of range.
        if (physicalAddress < 16384 && logicalAddress < 16384)
            return (logicalAddress << 14) | physicalAddress;

        return uint.MaxValue;
    }

    /// <summary>
    /// Возвращает представление адреса прибора для формирования кадра в сети ZigBee
    /// </summary>
    /// <param name="value">Номер устройства</param>
    /// <param name="address">Результат</param>
    /// <param name="size">Размер адреса</param>
    private static bool GetCosemAddress(uint value, out uint address, out int size)
    {
        // HDLC address bytes hold 7 bits each, with bit 0 set to 1 to mark the last byte. For
        // example, 5 becomes (5 << 1) | 1 = 0x0B.
        if (value < 128)
        {
            address = (byte)((value << 1) | 1);
            size = 1;
            return true;
        }
        if (value < 16384)
        {
            // Two 7-bit groups, each shifted left by one to make room for bit 0. Only the low byte
            // gets the end bit; the upper byte has bit 0 clear.
            address = (ushort)(((value & 0x3f80) << 2) | ((value & 0x7f) << 1) | 1);
            size = 2;
        }
        else if (value < 0x1000_0000)
        {
            // Four 7-bit groups, so values up to 28 bits fit. Larger values return false with a
            // size of 0.
            address = ((value & 0x0fe0_0000) << 4) | ((value & 0x001f_c000) << 3) | ((value & 0x0000_3f80) << 2) | ((value & 0x0000_7f) << 1) | 1;
            size = 4;
        }
        else
        {
            address = 0;
            size = 0;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Настройки маршрута подключения
    /// </summary>
    private RouteSettings _routeSettings => _settings ?? _driver.RouteSettings;

    /// <summary>
    /// Подключено ли устройство к устройству
    /// </summary>
    private bool _isConnected => _zigbeeAddress != null;
}
