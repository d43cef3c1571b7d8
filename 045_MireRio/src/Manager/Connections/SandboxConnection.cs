/*
 * Bridges the host's plugin address space to an external sandbox process reached through an Ice
 * proxy. Run opens the connection and starts a periodic health check. It then creates every plugin
 * object in the sandbox, parents before children, subscribes their properties, marks the sandbox
 * active and creates objects that arrived later. Sandbox callbacks carry parallel arrays and OLE
 * dates. They are turned into host types and either written into properties or raised as events.
 * Outgoing property writes and command-state notices pass through batch processors. Commands stay
 * in a dictionary keyed by id until a final result removes them, and _isSandboxActive gates pushes
 * and property forwarding.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ice;
using Microsoft.Extensions.Logging;
using Valnevia.Commands;
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Data.Strings.Properties;
using Valnevia.Journal;
using Valnevia.Oscillograms;
using MireRio.Manager.Connections.Model;
using MireRio.Manager.Events;
using MireRio.SyncedPluginsSpace;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Events;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Opc;
using CommandsCompletedEventArgs = Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs;
using Quality = Valnevia.Data.Space.Quality;
using Validity = Valnevia.Data.Measures.Validity;

namespace MireRio.Manager.Connections
{
    using OscillogramFormat = Valnevia.Oscillograms.OscillogramFormat;
    using OscillogramType = Valnevia.Oscillograms.OscillogramType;

    /// <summary>
    /// Соединение к внешней песочнице.
    /// </summary>
    public partial class SandboxConnection : MireRio.SandboxCallbackDisp_, ISandboxConnection, ICommandManager, IDisposable
    {
        private readonly ISandboxConnectionProxy          _sandboxConnectionProxy;           //!< Прокси подключения к серверу песочницы
        /// <summary>
        /// Assigned only in Run from the connection proxy; every outgoing call (create, subscribe,
        /// write, push, destroy, health check, kill) relies on Run having set it first.
        /// </summary>
        private MireRio.SandboxPrx                     _sandboxPrx;                       //!< Прокси самого сервера песочницы
        private readonly SyncedPluginsAddressSpaceStub    _pluginsAddressSpace;              //!< Синхронизированное модульное адресное пространство
        private readonly ILogger _logger;                                                    //!< Логгер
        private readonly IReadOnlySpace                   _space;                            //!< Пространство объектов
        /// <summary>
        /// Volatile so that the value written by Run, OnSandboxRefused or Dispose is seen by
        /// callback, batch and caller threads without taking a lock.
        /// </summary>
        private volatile bool                             _isSandboxActive;                  //!< Флаг готовность обработки команд и уведомления 
        private CancellationTokenSource _healthCheckCancellation;                            //!< Отмена проверки работоспособности песочницы
        /// <summary>
        /// Collects changed properties and hands them to WriteTags in batches; its single context
        /// only accepts properties whose owner has a non-negative sandbox handle.
        /// </summary>
        private readonly BatchProcessor<IOpcProperty>     _propertiesBatchProcessor;         //!< Пакетная обработка записи свойств в песочнице
        /// <summary>
        /// Size of each batch buffer, so WriteTags receives at most this many properties per call.
        /// </summary>
        private const int                                 _maxWriteTagsBatchCount = 100;     //!< Максимально возможное количество элементов в пакетной записи свойств

        /// <summary>
        /// One processor feeds two contexts that split states by IsCompleted; the contexts are
        /// attached only while the matching event has subscribers.
        /// </summary>
        private readonly BatchProcessor<ObjectCommandState>     _commandStatusBatchProcessor; //!< Пакетная обработка оповещения о состоянии команд
        private const int                                       _maxCommandStatusBatchCount = 100; //!< Максимально возможное количество объектов в пакете
        /// <summary>
        /// Receives states of commands still running and forwards them to CommandsStateChanged.
        /// </summary>
        private readonly BatchProcessor<ObjectCommandState>.BatchTaskContext _commandStatusBatchContext;
        /// <summary>
        /// Receives states of completed commands and forwards them to CommandsCompleted.
        /// </summary>
        private readonly BatchProcessor<ObjectCommandState>.BatchTaskContext _commandCompletedBatchContext;

        /// <summary>
        /// Serializes the custom event accessors so the check for the first or last subscriber
        /// stays paired with attaching or detaching its batch context.
        /// </summary>
        private readonly object                           _commandsSubscribeLock = new object();
        /// <summary>
        /// Keyed by command.Id and guarded by locking the dictionary itself; entries are added in
        /// PushCommand and removed when a final result, an out-of-range progress or a terminal push
        /// answer arrives.
        /// </summary>
        private readonly Dictionary<int, IObjectCommand>  _commands = new Dictionary<int, IObjectCommand>(); //!< Список команд, выполняемых в песочнице

        /// <summary>
        /// Makes push and cancel calls to the sandbox one at a time.
        /// </summary>
        private readonly object                           _runCancelLock = new object();     //!< Блокировка Run и Cancel
        /// <summary>
        /// Keeps the null check of SandboxObject and the create-and-subscribe step together, so
        /// concurrent ObjectCreated notifications and the catch-up loop in Run create an object
        /// only once.
        /// </summary>
        private readonly object                           _createObjectLock = new object();  //!< Создание объектов после первого прохода Run

        private readonly int                              _sandboxId;
        private readonly bool                             _throwExceptionsOnCreateObjects;
        private readonly IJournalWriter                   _journalWriter;

        /// <summary>
        /// CalculateHealthCheckDelay aligns each check to the next multiple of this period in local
        /// time of day.
        /// </summary>
        private static readonly TimeSpan                  _sandboxHealthCheckPeriod = TimeSpan.FromSeconds(3); // Период проверки неожиданного завершения работы песочницы

        private event EventHandler<CommandsCompletedEventArgs> _commandsCompleted;
        private event EventHandler<CommandsStateChangedEventArgs> _commandsStateChanged;

        /// <summary>
        /// Коды самодиагностики песочницы.
        /// </summary>
        private enum TSelfDiagnosticCode
        {
            /// <summary>
            /// OnDiagnosticEvent maps 0 and 2 to an application error and 6 to a system time
            /// change; every other value, listed here or not, becomes a critical error.
            /// </summary>
            sdcTimerProcHangs = 0,
            sdcException = 1,
            sdcWindowDetected = 2,
            sdcHostCrashed = 3,
            sdcStdException = 4,
            sdcMemoryLeak = 5,
            sdcGetTimeError = 6,
        }
        
        /// <summary>
        /// Создание нового соединения.
        /// </summary>
        /// <param name="sandboxConnectionProxy">Прокси подключения к серверу песочницы.</param>
        /// <param name="space">Пространство объектов.</param>
        /// <param name="pluginsAddressSpace">Модульное адресное пространство.</param>
        /// <param name="logger">Логгер.</param>
        /// <param name="throwExceptionsOnCreateObjects">Выброс исключения при ошибки создания объектов.</param>
        public SandboxConnection(int sandboxId,
            ISandboxConnectionProxy sandboxConnectionProxy, IReadOnlySpace space,
            SyncedPluginsAddressSpaceStub pluginsAddressSpace, ILogger logger,
            bool throwExceptionsOnCreateObjects, IJournalWriter journalWriter)
        {
            // Only the proxy, space and address space are checked; logger and journal writer are
            // stored as given and are used without null checks later.
            _sandboxConnectionProxy = sandboxConnectionProxy ?? throw new ArgumentNullException(nameof(sandboxConnectionProxy));
            _space = space ?? throw new ArgumentNullException(nameof(space));
            _pluginsAddressSpace = pluginsAddressSpace ?? throw new ArgumentNullException(nameof(pluginsAddressSpace));
            _logger = logger;
            _sandboxId = sandboxId;

            // The filter runs when a property is queued, so properties of objects that failed
            // creation (negative handle) never reach WriteTags.
            _propertiesBatchProcessor = new BatchProcessor<IOpcProperty>();
            _propertiesBatchProcessor.AddBatchContext(new BatchProcessor<IOpcProperty>.BatchTaskContext(
                new IOpcProperty[_maxWriteTagsBatchCount], WriteTags, prop => IsCreatedInSandbox(prop.Owner), null));

            // Created with no contexts; the CommandsCompleted and CommandsStateChanged accessors
            // add the contexts built below.
            _commandStatusBatchProcessor = new BatchProcessor<ObjectCommandState>();
            // Both contexts share the same handler shape; the first takes states with IsCompleted
            // false, the second those with IsCompleted true, so each state goes to exactly one of
            // them.
            _commandStatusBatchContext = new BatchProcessor<ObjectCommandState>.BatchTaskContext(
                new ObjectCommandState[_maxCommandStatusBatchCount], ProcessCommandsStatesNotifications, state => !state.IsCompleted, null);
            _commandCompletedBatchContext = new BatchProcessor<ObjectCommandState>.BatchTaskContext(
                new ObjectCommandState[_maxCommandStatusBatchCount], ProcessCommandsCompletedNotifications, state => state.IsCompleted, null);

            this._throwExceptionsOnCreateObjects = throwExceptionsOnCreateObjects;
            this._journalWriter = journalWriter;
        }

        /// <inheritdoc />
        public override void OnChangeProperty(long[] smObjectHandles, long[] ids, long[] handles, long[] flags, MireRio.Variant[] values, 
            double[] timestamps, short[] qualities, Current current = null)
        {
            // All arrays are indexed in parallel and the loop length comes from smObjectHandles;
            // the object is looked up by handles[ndx], while smObjectHandles[ndx] appears only in
            // the error log.
            for (var ndx = 0; ndx < smObjectHandles.Length; ndx++)
            {
                // Each entry has its own try, so one failing entry is logged and the remaining
                // entries are still applied.
                try
                {
                    // Поиск объекта
                    var obj = _pluginsAddressSpace.ObjectByID((int)handles[ndx]);
                    // An unknown object handle or an unknown property only skips its own entry.
                    if (obj == null)
                    {
                        // Не удалось найти объект
                        continue;
                    }

                    var prop = obj.PropertyByID((int)ids[ndx]);
                    if (prop == null)
                    {
                        // Не удалось найти свойство
                        continue;
                    }

                    var callbackFlags = (uint)flags[ndx];
                    var quality = qualities[ndx];
                    // The OLE Automation date is converted and its ticks rewrapped as UTC without
                    // any time-zone shift; a value with fraction .5 becomes noon of that day, kind
                    // UTC.
                    var timestamp = new DateTime(DateTime.FromOADate(timestamps[ndx]).Ticks, System.DateTimeKind.Utc);

                    // Each callback flag bit decides whether the incoming part is taken or the
                    // property's current one kept; with only the value bit set, the property keeps
                    // its quality and timestamp and just the value changes.
                    var newQuality = CallbackFlag.Quality(callbackFlags) ? (Quality)quality : prop.Quality;
                    var newTimestamp = CallbackFlag.Timestamp(callbackFlags) ? timestamp : prop.Timestamp;
                    var newValue = CallbackFlag.Value(callbackFlags) ? values[ndx].GetValue() : prop.Value;

                    // An entry is dropped when quality and value both match, even if the timestamp
                    // differs; IsSameValue also converts newValue in place, so the Set below
                    // stores the value already converted to the property type.
                    if (prop.Quality == newQuality && IsSameValue(prop, ref newValue))
                    {
                        if (_logger.IsEnabled(LogLevel.Debug))
                        {
                            _logger.LogDebug("Повтор значения свойства {Object}.{Property}: {Value}",
                                prop.Owner.FullName, prop.Definition.Name, newValue);
                        }

                        continue;
                    }

                    // The Save bit decides whether Set archives the change; Set is passed this as
                    // sender, which makes AddressSpacePropertyOnChanged ignore it so the value is
                    // not written straight back to the sandbox.
                    var archiveBit = CallbackFlag.Save(callbackFlags);

                    // Обновляем свойство в пространстве сущностей и записываем в историю при необходимости
                    prop.Set(this, newValue, newTimestamp, newQuality, archiveBit, true);
                }
                catch (Exception ex)
                {
                    // Logs the failed entry with its plugin-side handle and property id; the loop
                    // then continues with the next index.
                    _logger.LogError(ex, "Сбой при обработке изменения свойства от песочницы ID={Id}, PID={Pid} ObjectId={Oid}, Type={Tid}",
                        _sandboxId, _sandboxConnectionProxy.ServerProcessID, smObjectHandles[ndx], ids[ndx]);
                }
            }
        }

        /// <inheritdoc />
        public override void OnCommandResult(long smObjectId, long commandType, long commandID, long commandResultType, long commandResult,
            long[] argumentsTypes, MireRio.Variant[] argumentsValues, Current current = null)
        {
            // Finds the tracked command, applies a progress or final result to it, removes it once
            // completed and queues one state notice; any exception is logged and the callback
            // returns normally.
            try
            {
                IObjectCommand command;
                // Lookup happens under the dictionary lock; a result for an id no longer tracked,
                // for example after a terminal push answer removed it, is logged and ignored.
                lock (this._commands)
                {
                    if (!this._commands.TryGetValue((int)commandID, out command))
                    {
                        if (_logger.IsEnabled(LogLevel.Error))
                        {
                            _logger.LogError("Пришел результат команды с идентификатором {0}, которой нет в списке команд (тип команды: {1}, тип результата: {2})",
                                commandID, commandType, commandResultType);
                        }

                        return;
                    }
                }
                
                // Building the trace message needs a space lookup, so it is done only when trace
                // logging is on.
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    var obj = _space.GetObjectById(command.ObjectId);
                    _logger.LogTrace("Получено уведомление о состоянии команды для '{Name}': {CmdType}, id={CmdId}, state={CmdResult}", obj.FullName(true), command.Type, command.Id, command.Result);
                }

                // Under the command's lock, as PushCommand's check of the Ignore mark: a result arriving
                // while the push returns is not overwritten by the push's own answer.
                lock (command)
                if (command.Type != (CommandType)commandType && commandType != (int)CimCommandsPlugin.CimCommandType.DigitalOn &&
                    commandType != (int)CimCommandsPlugin.CimCommandType.DigitalOff)
                {
                    // Reached when the reported type differs from the command's type and is
                    // neither DigitalOn nor DigitalOff; those two are accepted for any command
                    // because GetCommandTypeForPlugin can send DigitalOff in place of DigitalOn.
                    if (_logger.IsEnabled(LogLevel.Error))
                    {
                        _logger.LogError("Тип команды не совпадает с типом, указанном в результате: {0} != {1}", command.Type, commandType);
                    }

                    // Progress is kept and the command is marked failed; the completion check
                    // below then handles removal as for any other result.
                    command.SetState(command.Progress, "Неверный формат результата", CommandResult.Failed);
                }
                else if (commandResultType == (long)SandboxResultType.Progress)
                {
                    // Arguments are scanned by their type code; a missing or unconvertible value
                    // falls back to 0 or an empty string, and a later argument of the same type
                    // overrides an earlier one.
                    var progress = 0.0;
                    string progressMessage = string.Empty;

                   for (var ndx = 0; ndx < argumentsTypes.Length; ndx++)
                    {
                        var argType = (PropertyType)(int)argumentsTypes[ndx];
                        switch (argType)
                        {
                            case PropertyType.ProgressMessage:
                                if (!argumentsValues[ndx].TryGetValue(out progressMessage))
                                {
                                    progressMessage = string.Empty;
                                }
                                break;
                            case PropertyType.Progress:
                                if (!argumentsValues[ndx].TryGetValue(out progress))
                                {
                                    progress = 0;
                                }
                                break;
                        }
                    }

                    // The command is removed before being failed here; the removal in the
                    // completion check below then finds nothing left to remove.
                    if (progress > CommandState.CompletedPercent)
                    {
                        // Убираем команду, т.к. значение прогресса больше 1, команда больше не выполняется глубже
                        lock (this._commands)
                        {
                            _commands.Remove((int)commandID);
                        }

                        if (_logger.IsEnabled(LogLevel.Error))
                        {
                            _logger.LogError("Значения прогресса не может быть больше 1. Ид команды: {0}, тип команды: {1}, прогресс: {2}", command.Id, command.Type, progress);
                        }

                        command.SetState(command.Progress, "Неверный формат значения прогресса", CommandResult.Failed);
                    }
                    else
                    {
                        // The result code from the sandbox is cast straight to CommandResult, so
                        // progress reports can also carry a final result.
                        command.SetState(progress, progressMessage, (CommandResult)commandResult);
                    }
                }
                else
                {
                    // Final result: each argument value is stored in ResultData under its type
                    // code, while progress and state text keep their current values.
                    for (var ndx = 0; ndx < argumentsTypes.Length; ndx++)
                        command.ResultData.Set((int)argumentsTypes[ndx], argumentsValues[ndx].GetValue());

                    command.SetState(command.Progress, command.State, (CommandResult)commandResult);
                }

                // Removal and Complete happen before the state is queued, so subscribers of the
                // notice no longer find the command through GetCommands.
                if (command.IsCompleted)
                {
                    lock (this._commands)
                    {
                        _commands.Remove((int)commandID);
                    }
                    command.Complete();
                }
                // Every processed result, including the failure branches above, queues exactly one
                // state; the batch contexts route it by IsCompleted to CommandsStateChanged or
                // CommandsCompleted.
                this._commandStatusBatchProcessor.Enqueue(new ObjectCommandState(command));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при обработке результата команды ID={CmdId}, Type={CmdType}, ObjectId={ObjectId}",
                    commandID, commandType, smObjectId);
            }
        }

        /// <inheritdoc />
        public override void OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message, Current current = null)
        {
            // Local time with offset is taken on arrival and used as the journal record time.
            var date = DateTimeOffset.Now;
            var objectName = string.Empty;
            // Only positive handles are looked up; zero, a negative handle or an unknown object
            // leaves the object name empty in the journal and the log text.
            if (smObjectHandle > 0)
            {
                var obj = _pluginsAddressSpace.ObjectByID(smObjectHandle);
                if (obj != null)
                    objectName = obj.FullName;
            }

            // The cast does no range check; a code outside the enum falls to the default branch of
            // the switch below.
            var eCode = (TSelfDiagnosticCode)eventCode;

            // Only the file name of the module path is kept, e.g. "C:\\drv\\mod.dll" becomes
            // "mod.dll".
            moduleName = Path.GetFileName(moduleName);

            // This text is used only by the refusal path below; the journal records carry the
            // parts separately.
            var err = $"Получено уведомление о проблеме в песочнице ID: {_sandboxId}, PID: {_sandboxConnectionProxy.ServerProcessID}, Code: {eventCode}, модуль: {moduleName}, объект: {objectName}, сообщение: {message ?? string.Empty}";

            Code code;
            switch (eCode)
            {
                case TSelfDiagnosticCode.sdcTimerProcHangs:
                case TSelfDiagnosticCode.sdcWindowDetected:
                    code = Code.APP_ERROR;
                    break;
                case TSelfDiagnosticCode.sdcGetTimeError:
                    code = Code.SystemTimeChanged;
                    break;
                default:
                    code = Code.AppCriticalErr;
                    break;
            }

            // For a clock change the sandbox's own message is replaced by the resource text, which
            // then goes into the record's parameter.
            if (code == Code.SystemTimeChanged)
            {
                message = Resources.SystemTime;
            }

            // For a time change the text goes in the parameter and the message slot is null. Other codes
            // carry the sandbox message with the object label.
            if (code == Code.SystemTimeChanged)
            {
                _journalWriter.WriteRecordAsync(new PutRecord(
                   Resources.EMProductName,
                   moduleName,
                   Environment.MachineName,
                   code,
                   null,
                   date,
                   user: string.Empty,
                   parameter: message,
                   value: objectName));
            }
            else
            {
                _journalWriter.WriteRecordAsync(new PutRecord(
               Resources.EMProductName,
               moduleName,
               Environment.MachineName,
               code,
               message,
               date,
               user: string.Empty,
               parameter: Resources.Object,
               value: objectName));
            }

            // Every code other than a clock change treats the sandbox as refused; this runs on the
            // thread pool so the Ice callback returns without waiting for FailAllCommands and the
            // event handlers, and any exception there is discarded.
            if (code != Code.SystemTimeChanged)
            {
                Task.Run(() =>
                {
                    try
                    {
                        OnSandboxRefused(err);
                    }
                    catch
                    {
                        // ignore
                    }
                });
            }
        }

        /// <inheritdoc />
        public override void OnOscillograms(MireRio.OscillogramItem[] oscillograms, Current current = null)
        {
            try
            {
                // Two lists: notices carrying content go to OscillogramsReceived, notices without
                // content go to OscillogramsDetected.
                var clearingItems = new List<OscillogramBasicInfo>(oscillograms.Length);
                var fullItems = new List<OscillogramContent>(oscillograms.Length);

                foreach (var osc in oscillograms)
                {

                    var opcObject = _pluginsAddressSpace.ObjectByID((int)osc.SmObjectId);
                    if (opcObject == null)
                    {
                        _logger.LogWarning(
                            "Получено уведомление об осциллограмме для неизвестного объекта с id={SmId} от песочницы SandboxID={Id} SandboxPID={Pid}",
                            osc.SmObjectId, _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                        continue;
                    }

                    // The cast expects every plugin object to be an OpcSyncedObject; a different
                    // type throws, and the outer catch then drops the whole callback rather than
                    // one item.
                    var smObject = ((OpcSyncedObject)opcObject).SpaceObject;
                    if (smObject == null)
                    {
                        _logger.LogWarning(
                            "Получено уведомление об осциллограмме для неизвестного объекта с id={SmId} от песочницы SandboxID={Id} SandboxPID={Pid}",
                            osc.SmObjectId, _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                        continue;
                    }

                    // OLE date ticks rewrapped as UTC, as in the other callbacks.
                    var time = new DateTime(DateTime.FromOADate(osc.TimestampUtc).Ticks, DateTimeKind.Utc);
                    // Content is passed on only when a non-default format is given and the content
                    // is non-empty; otherwise only the basic description is kept.
                    if (osc.Format != MireRio.SandboxOscillogramFormat.sofDefault &&
                        osc.Content != null && osc.Content.Length > 0)
                    {
                        _logger.LogDebug("Получена осциллограмма для '{ObjectName}', id={ObjectId}: #{OscId} {Type} формат: {Format}, причина: {Reason}, размер: {Size} байт, время: {Timestamp} utc",
                            smObject.FullName(),
                            smObject.Id, osc.Id, osc.Type, osc.Format, osc.Reason, osc.Size, time);

                        // Type and format are narrowed to byte before the cast to the host enums,
                        // so the two enums must share numeric values.
                        fullItems.Add(new OscillogramContent(smObject.GlobalId, time, osc.Reason, osc.Size,
                            (OscillogramType)(byte)osc.Type,
                            (OscillogramFormat)(byte)osc.Format,
                            osc.Content));
                    }
                    else
                    {
                        _logger.LogDebug("Получено уведомление об осциллограмме для '{ObjectName}', id={ObjectId}: #{OscId} {Type} причина: {Reason}, размер: {Size} байт, время: {Timestamp} utc",
                            smObject.FullName(),
                            smObject.Id, osc.Id, osc.Type, osc.Reason, osc.Size, time);

                        clearingItems.Add(new OscillogramBasicInfo(smObject.GlobalId, time, osc.Reason, osc.Size, (OscillogramType)(byte)osc.Type));
                    }

                    
                }

                // Each event is raised only for a non-empty list; detected notices are raised
                // before received content.
                if (clearingItems.Count > 0)
                {
                    OscillogramsDetected?.Invoke(this, new OscillogramsDetectedEventArgs(clearingItems));
                }

                if (fullItems.Count > 0)
                {
                    OscillogramsReceived?.Invoke(this, new OscillogramsReceivedEventArgs(fullItems));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Сбой при обработке уведомления об осциллограммах от песочницы SandboxID={Id} SandboxPID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            }
        }

        /// <inheritdoc />
        public override void OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps, Current current = null)
        {
            try
            {
                // With no subscriber the callback returns at once and skips all lookups.
                if (EventsReceived == null)
                    return;

                var items = new List<SandboxObjectEvent>(smObjectIds.Length);
                // One arrival time is stamped on every event of this callback, next to each
                // event's own timestamp.
                var notifyTime = DateTime.UtcNow;
                for (var ndx = 0; ndx < smObjectIds.Length; ndx++)
                {
                    var opcObject = _pluginsAddressSpace.ObjectByID((int) smObjectIds[ndx]);
                    if (opcObject == null)
                    {
                        // An unknown plugin handle is logged as an error and a plugin object
                        // without a space object as a warning; both skip just that entry.
                        _logger.LogError("Получено событие code={Code} time={Time} utc для неизвестного объекта с PluginId={Id}",
                                eventCodes[ndx], timestamps[ndx], smObjectIds[ndx]);
                        continue;
                    }

                    var spaceObject = ((OpcSyncedObject)opcObject).SpaceObject;
                    if (spaceObject == null)
                    {
                        _logger.LogWarning(
                            "Получено событие code={Code} time={Time} utc от плагинного объекта '{Name}' для которого нет объекта ТЕХНОСФЕРЫ",
                                eventCodes[ndx], timestamps[ndx], opcObject.FullName);
                        continue;
                    }

                    items.Add(new SandboxObjectEvent(spaceObject.GlobalId, (int)eventCodes[ndx], new DateTime(DateTime.FromOADate(timestamps[ndx]).Ticks, DateTimeKind.Utc), notifyTime, eventDatas[ndx]));
                }

                // Raised even when every entry was skipped, so handlers can receive an empty list.
                EventsReceived?.Invoke(this, new ObjectEventsArgsEx(items));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Сбой при обработке событий от песочницы SandboxID={Id} SandboxPID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            }
        }

        /// <inheritdoc />
        public override void OnMeasures(long[] smObjectIds, long[] types, long[] intervalsTypes, double[] values, long[] valuesInterpretations, 
            double[] timesBegin, double[] timesEnd, byte[] validities, byte[] sources, Current current = null)
        {
            try
            {
                // Each index describes one measure across the parallel arrays; entries without a
                // plugin or space object are skipped.
                var items = new List<ObjectMeasure>(smObjectIds.Length);
                for (var ndx = 0; ndx < smObjectIds.Length; ndx++)
                {
                    var opcObject = _pluginsAddressSpace.ObjectByID((int) smObjectIds[ndx]);
                    if (opcObject == null)
                    {
                        _logger.LogError(
                            "Получено измерение {Type} c time={Time} utc для неизвестного объекта с PluginId={Id}",
                            (MeasureType)(int)types[ndx], timesEnd[ndx], smObjectIds[ndx]);
                        continue;
                    }

                    var spaceObject = ((OpcSyncedObject)opcObject).SpaceObject;

                    if (spaceObject == null)
                    {
                        _logger.LogWarning(
                            "Получено измерение {Type} c time={Time} utc от плагинного объекта '{Name}'  для которого нет объекта ТЕХНОСФЕРЫ",
                            (MeasureType)(int)types[ndx], timesEnd[ndx], opcObject.FullName);
                        continue;
                    }

                    // The validity byte is read through Array.GetValue and cast; Unreliable is
                    // turned into Good before it is converted to a CIM quality.
                    var validity = (Validity)(byte)validities.GetValue(ndx);
                    if (validity == Validity.Unreliable)
                        validity = Validity.Good;

                    // Begin and end times are OLE dates rewrapped as UTC; interval type and value
                    // interpretation are narrowed to byte before the enum cast.
                    items.Add(new ObjectMeasure(spaceObject, new Measure(
                        (MeasureType)(int)types[ndx], 
                        values[ndx], 
                        (IntervalType)(byte)intervalsTypes[ndx],
                        new DateTime(DateTime.FromOADate(timesBegin[ndx]).Ticks, DateTimeKind.Utc),
                        new DateTime(DateTime.FromOADate(timesEnd[ndx]).Ticks, DateTimeKind.Utc),
                        (ValueInterpretation)(byte)valuesInterpretations[ndx],
                        MeasuresExtentions.ToCimQuality(validity))
                    {
                        // The single source byte yields both fields: the return value becomes
                        // Reason and the out parameter becomes Source within the same initializer.
                        Reason = ConvertOldSourceToReasonAndSource(sources[ndx], out var source),
                        Source = source
                    }));
                }

                // Raised even when all entries were skipped, so the list may be empty.
                MeasuresReceived?.Invoke(this, new MeasuresArgsEx(items));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Сбой при обработке измерений от песочницы SandboxID={Id} SandboxPID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            }
        }

        #region Данные плагинов

        /// <inheritdoc />
        public override byte[] OnReadPluginData(long smObjectHandle, Current current = null)
        {
            // An unknown object, a missing plugin-data property or any exception yields an empty
            // array; a stored null value is returned as null by the cast.
            try
            {
                var obj = _pluginsAddressSpace.ObjectByID((int)smObjectHandle);
                if (obj == null)
                    return Array.Empty<byte>();
                var prop = obj.PropertyByID((int)PropertyType.PluginData);
                if (prop == null)
                    return Array.Empty<byte>();

                // A value that is not a byte array throws InvalidCastException, which the catch
                // turns into an empty array.
                return (byte[])prop.Value;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Сбой при чтении данных плагина песочницей SandboxID={Id} SandboxPID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                return Array.Empty<byte>();
            }
        }

        /// <inheritdoc />
        public override bool OnSavePluginData(long smObjectHandle, byte[] data, Current current = null)
        {
            // Returns false for an unknown object, a missing plugin-data property or any
            // exception, and true once the value is set.
            try
            {
                var obj = _pluginsAddressSpace.ObjectByID((int)smObjectHandle);
                if (obj == null)
                    return false;
                var prop = obj.PropertyByID((int)PropertyType.PluginData);
                if (prop == null)
                    return false;

                // Timestamp and quality are kept and the data is archived; the sender is this, so
                // the change is not queued back to the sandbox.
                prop.Set(this, data, prop.Timestamp, prop.Quality, save: true, notify: true);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "Сбой при сохранении данных плагина песочницей SandboxID={Id} SandboxPID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Converts sandbox device reports into NewDeviceInfo items for live space objects and
        /// raises NewDevicesDetected once per callback.
        /// </summary>
        public override void OnNewDevices(MireRio.NewDeviceData[] devices, Current current = null)
        {
            // With no subscriber nothing is converted.
            if (NewDevicesDetected == null)
                return;

            try
            {
                var infos = new List<NewDeviceInfo>();
                foreach (var device in devices)
                {
                    var opcObject = _pluginsAddressSpace.ObjectByID(device.SmObjectId);
                    if (opcObject == null)
                        continue;

                    var spaceObject = ((OpcSyncedObject)opcObject).SpaceObject;
                    // Objects with no space object or one that is no longer alive are skipped.
                    if (spaceObject == null || !spaceObject.IsAlive())
                        continue;

                    // Device type and each property type are cast directly to host enums; property
                    // values are unwrapped from their variants.
                    var info = new NewDeviceInfo(spaceObject, (ObjectConsts)device.DeviceType, device.Properties.Select(p => new NewDeviceProperty((PropertyType)p.PropertyType, p.PropertyValue.GetValue())).ToArray());
                    if (_logger.IsEnabled(LogLevel.Information))
                    {
                        _logger.LogInformation("Получено уведомление о новом устройстве от '{Source}'. Тип: {Type}, свойства: {Properties}",
                            spaceObject.FullName(), info.Type, string.Join(", ", info.Properties.Select(p => p)));
                    }
                    infos.Add(info);
                }

                // No event is raised when every device was skipped.
                if (infos.Count == 0)
                    return;

                NewDevicesDetected?.Invoke(this, new NewDevicesEventArgs(infos));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при обработке уведомления об обнаружении новых устройств");
            }
        }

        /// <summary>
        /// Совпадает ли новое значение с текущим значением свойства.
        /// </summary>
        /// <param name="property">Свойство.</param>
        /// <param name="newValue">Новое значение, приводится к типу свойства.</param>
        private bool IsSameValue(IOpcProperty property, ref object newValue)
        {
            // A null on either side never counts as the same value, so a change to or from null is
            // always applied.
            if (property.Value == null || newValue == null)
                return false;

            // Converts the incoming value to the property's type and writes it back through ref
            // before comparing; the cast expects the property to be an OpcProperty.
            newValue = ((OpcProperty)property).ConvertToType(newValue);
            return newValue.Equals(property.Value);
        }

        private void ProcessCommandsStatesNotifications(IEnumerable<ObjectCommandState> states, int count)
        {
            // Batch handler for the running-state context; the batch enumerable is wrapped into
            // the event args as is.
            _commandsStateChanged?.Invoke(this, new CommandsStateChangedEventArgs(states));
        }

        private void ProcessCommandsCompletedNotifications(IEnumerable<ObjectCommandState> completed, int count)
        {
            // Batch handler for the completed-state context.
            _commandsCompleted?.Invoke(this, new CommandsCompletedEventArgs(completed));
        }

        #region ISandbox

        /// <inheritdoc cref="ISandbox.PluginsAddressSpace" />
        public IReadOnlyAddressSpace PluginsAddressSpace => _pluginsAddressSpace;

        /// <inheritdoc cref="ISandbox.EventsReceived" />
        public event EventHandler<ObjectEventsArgsEx> EventsReceived;

        /// <inheritdoc cref="ISandbox.MeasuresReceived" />
        public event EventHandler<MeasuresArgsEx> MeasuresReceived;

        /// <inheritdoc />
        public event EventHandler<SandboxEventArgs> SandboxRefused;

        /// <inheritdoc />
        public event EventHandler<CommandsCompletedEventArgs> CommandsCompleted
        {
            // The first subscriber attaches the completed-state context and removing the last one
            // detaches it, so while no one listens, completed states have no context to go to.
            add
            {
                lock (this._commandsSubscribeLock)
                {
                    if (_commandsCompleted == null)
                    {
                        _commandStatusBatchProcessor.AddBatchContext(_commandCompletedBatchContext);
                    }

                    this._commandsCompleted += value;
                }
            }
            remove
            {
                lock (this._commandsSubscribeLock)
                {
                    this._commandsCompleted -= value;
                    if (_commandsCompleted == null)
                    {
                        _commandStatusBatchProcessor.RemoveBatchContext(_commandCompletedBatchContext);
                    }
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler<CommandsStateChangedEventArgs> CommandsStateChanged
        {
            // Same pattern as CommandsCompleted for the running-state context.
            add
            {
                lock (this._commandsSubscribeLock)
                {
                    if (_commandsStateChanged == null)
                    {
                        _commandStatusBatchProcessor.AddBatchContext(_commandStatusBatchContext);
                    }

                    this._commandsStateChanged += value;
                }
            }
            remove
            {
                lock (this._commandsSubscribeLock)
                {
                    this._commandsStateChanged -= value;
                    if (_commandsStateChanged == null)
                    {
                        _commandStatusBatchProcessor.RemoveBatchContext(_commandStatusBatchContext);
                    }
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler<OscillogramsDetectedEventArgs> OscillogramsDetected;

        /// <inheritdoc />
        public event EventHandler<OscillogramsReceivedEventArgs> OscillogramsReceived;

        /// <inheritdoc />
        public event EventHandler<NewDevicesEventArgs> NewDevicesDetected;

        #endregion

        private void CreateObject(IOpcObject obj)
        {
            // The parent's sandbox handle is passed, or 0 when there is no parent or the parent's
            // handle is unset; CreateObjects sets the root to 0, so top-level objects get parent
            // 0.
            var opcSandboxObjectId = obj.Parent?.SandboxObject == null ? 0 : (long)obj.Parent.SandboxObject;
            // A negative parent handle means the parent's creation failed; the child is skipped
            // with its SandboxObject left null.
            if (opcSandboxObjectId < 0)
            {
                var parentMsg =
                    $"Не удалось создать объект {obj.FullName} в песочнице PID={_sandboxConnectionProxy.ServerProcessID}.";
                parentMsg += " Родительский объект отсутствует в песочнице.";
                _logger.LogError(parentMsg);

                return;
            }

            // Properties are sent as parallel arrays of definition ids, typed variants, OLE
            // timestamps and qualities, all taken in the same enumeration order.
            var soId = _sandboxPrx.CreateObject(
                obj.Name,
                obj.ID,
                (int)obj.Definition.Type,
                obj.Definition.UserID,
                obj.Number,
                obj.ID,
                opcSandboxObjectId,
                obj.ID,
                obj.Properties.Select(p => (long)p.Definition.ID).ToArray(),
                obj.Properties.Select(p => p.Value.Create(p.Definition.ValueType)).ToArray(),
                obj.Properties.Select(p => p.Timestamp.ToOADate()).ToArray(),
                obj.Properties.Select(p => (long)p.Quality).ToArray());

            // Stored even when negative, so IsCreatedInSandbox reports the failure and the
            // ObjectCreated handler, which skips non-null handles, does not try again.
            obj.SandboxObject = soId;

            if (soId < 0)
            {
                // Если по какой-то причине не получилось - в результате получаем отрицательное значение.
                var errorMessage =
                    $"Не удалось создать объект {obj.FullName} в песочнице PID={_sandboxConnectionProxy.ServerProcessID}";
                _logger.LogError(errorMessage);
                if (_throwExceptionsOnCreateObjects)
                {
                    throw new Exception(errorMessage);
                }
                return;
            }

            // Property changes are forwarded to the sandbox only for objects created successfully.
            foreach (var prop in obj.Properties)
            {
                prop.Changed += AddressSpacePropertyOnChanged;
            }
        }

        private void CreateObjects(CancellationToken cancel)
        {
            // Gives the root handle 0, which its direct children pass as their parent handle.
            _pluginsAddressSpace.Root.SandboxObject = 0L;

            // The enumerator yields each parent before its children, which CreateObject needs in
            // order to read the parent's handle; cancellation is checked before each object.
            foreach (var obj in ObjectTreeEnumerator(_pluginsAddressSpace.Root))
            {
                cancel.ThrowIfCancellationRequested();
                CreateObject(obj);
            }
        }

        private void SubscribeAll(CancellationToken cancel)
        {
            // Runs after CreateObjects, so each object's handle is already set or marked as
            // failed.
            foreach (var obj in ObjectTreeEnumerator(_pluginsAddressSpace.Root))
            {
                cancel.ThrowIfCancellationRequested();
                Subscribe(obj);
            }
        }

        private void Subscribe(IOpcObject obj)
        {
            // Objects with an unset or negative handle cannot be subscribed; this throws only when
            // throwing on creation errors is enabled.
            if (!IsCreatedInSandbox(obj))
            {
                string errorMessage = $"Не удалось подписаться на свойства объекта" +
                                      $"{obj.FullName} в песочнице PID={_sandboxConnectionProxy.ServerProcessID}.";
                errorMessage += " Объект-владелец не создан в песочнице.";
                _logger.LogError(errorMessage);
                if (_throwExceptionsOnCreateObjects)
                {
                    throw new Exception(errorMessage);
                }
                return;
            }

            var soId = (long)obj.SandboxObject;

            // Registers the object's property ids with the sandbox; a false answer is logged and
            // throws only when that option is enabled.
            if (!_sandboxPrx.PrepareGroup(soId, obj.Properties.Select(p => (long)p.Definition.ID).ToArray()))
            {
                string errorMessage =
                    $"Не удалось подписаться на свойства объекта{obj.FullName} в песочнице PID={_sandboxConnectionProxy.ServerProcessID}";
                _logger.LogError(errorMessage);
                if (_throwExceptionsOnCreateObjects)
                {
                    throw new Exception(errorMessage);
                }
            }
        }

        private void DestroyObject(IOpcObject obj)
        {
            // Children are destroyed first, so the sandbox removes leaves before their parents.
            foreach (var child in obj.Children)
            {
                DestroyObject(child);
            }
            // Objects never created or whose creation failed are not sent a destroy call.
            if (!IsCreatedInSandbox(obj))
            {
                return;
            }

            var soId = (long)obj.SandboxObject;
            // The handle is cleared before the remote call, so it is already null if that call
            // throws.
            obj.SandboxObject = null;
            _sandboxPrx.DestroyObject(soId);
        }

        private void DestroyObjects()
        {
            _logger.LogTrace("Уничтожение объектов песочницы id={Id} PID={Pid}...",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID);

            try
            {
                // Only the root's descendants are destroyed; the root itself has no sandbox object
                // of its own.
                foreach (var child in _pluginsAddressSpace.Root.Children)
                    DestroyObject(child);

                _logger.LogTrace("Уничтожение объектов песочницы id={Id} PID={Pid} завершено.",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            }
            catch (ConnectionRefusedException)
            {
                // Если нет подключения, то не будет и объектов в песочнице
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при уничтожении объектов песочницы id={Id} PID={Pid}.",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            }
        }


        /// <summary>
        /// Упорядочивает OPC-объекты в корне.
        /// </summary>
        /// <remarks>Способность к рекурсии нужна, т.к. существует возможность получить вложенную
        /// структуру в виде дерева необходимой высоты.</remarks>
        /// <param name="Root">Контейнер объектов в корне.</param>
        private IEnumerable<IOpcObject> ObjectTreeEnumerator(IOpcObject Root)
        {
            // A null root yields nothing.
            if (Root == null)
            {
                yield break;
            }

            // Сортировка по типу объекта нужна, т.к. обрабатывать по порядку их
            // создания нет возможности. В начале идут все контроллеры, потом оборудование ... и т.д.
            foreach (IOpcObject Obj in Root.Children.OrderByDescending(c => c.Definition.Type))
            {
                yield return Obj;
                foreach (var child in ObjectTreeEnumerator(Obj))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Objects added after the first pass of Run are created and subscribed one at a time, each
        /// once. Failures are only logged, even when throwing on creation is enabled.
        /// </summary>
        private void _pluginsAddressSpace_ObjectCreated(object sender, ObjectCreatedArgs e)
        {
            try
            {
                lock (_createObjectLock)
                {
                    // A handle that is already set, including a negative failure marker, means
                    // this object was already handled.
                    if (e.Object.SandboxObject != null)
                        return;
                    // Creation and subscription run under the lock; an exception from either is
                    // logged below and not rethrown.
                    CreateObject(e.Object);
                    Subscribe(e.Object);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                        "Не удалось создать объект {FullName} в песочнице PID={Pid}", e.Object.FullName, _sandboxConnectionProxy.ServerProcessID);
            }
        }

        private void AddressSpacePropertyOnChanged(object sender, OpcPropertyChangedEventArgs e)
        {
            // Changes made by this connection itself (sender this) are not echoed back, and
            // nothing is sent while the sandbox is inactive.
            if (sender == this || !_isSandboxActive)
                return;

            // A negative owner handle passes this check; the batch context's filter then rejects
            // it.
            if (e.Property.Owner.SandboxObject == null)
                return;

            _propertiesBatchProcessor.Enqueue(e.Property);
        }

        private void WriteTags(IEnumerable<IOpcProperty> props, int count)
        {
            // The arrays are sized by the batch count, and index fills them in the order the batch
            // yields the properties.
            var ids = new long[count];
            var values = new MireRio.Variant[count];
            var timestamps = new double[count];
            var qualities = new short[count];
            var soIds = new long[count];
            int index = 0;
            foreach (var prop in props)
            {
                ids[index] = prop.Definition.ID;
                values[index] = prop.Value.Create(prop.Definition.ValueType);
                timestamps[index] = prop.Timestamp.ToOADate();
                qualities[index] = (short)prop.Quality;
                soIds[index] = (long)prop.Owner.SandboxObject; // IsCreatedInSandbox был ранее
                index++;
            }

            // One remote call per batch, with the owner handle of each property in soIds.
            _sandboxPrx.SetTagData(ids, values, timestamps, qualities, soIds);
        }

        private async Task RunSandboxHealthCheck(CancellationToken token)
        {
            // Linked to the caller's token so both Run's cancellation and Dispose, through this
            // field, stop the loop.
            _healthCheckCancellation = CancellationTokenSource.CreateLinkedTokenSource(token);
            while (!_healthCheckCancellation.Token.IsCancellationRequested)
            {
                try
                {
                    // Any exception from the remote check writes an OPC server error to the
                    // journal, reports the refusal and ends the loop.
                    await _sandboxPrx.HealthCheckAsync(default, null, _healthCheckCancellation.Token);
                }
                catch (Exception)
                {
                    string errorMessage = $"Неожиданное завершение работы песочницы ID={_sandboxId} PID={_sandboxConnectionProxy.ServerProcessID}.";
                    _journalWriter.WriteRecordAsync(
                        Resources.EMProductName,
                        "Valnevia.OPCSandbox.exe",
                        Environment.MachineName,
                        Code.OPCServerErr,
                        DateTimeOffset.Now);
                    OnSandboxRefused(errorMessage);
                    break;
                }

                // Waits until the next period boundary rather than a fixed interval, so checks
                // fall on multiples of the period.
                await Task.Delay(CalculateHealthCheckDelay(), _healthCheckCancellation.Token);
            }

            _healthCheckCancellation.Dispose();
            _healthCheckCancellation = null;
        }

        /// <summary>
        /// Time to the next multiple of the period from local midnight; at 10:00:07.5, 36007.5 / 3
        /// = 12002.5 truncates to 12002, plus 1 is 12003, so the target is 36009 s and the wait 1.5
        /// s.
        /// </summary>
        private static TimeSpan CalculateHealthCheckDelay()
        {
            var timeOfDay = DateTime.Now.TimeOfDay;
            // Exactly on a boundary, e.g. 36009 s, the result is 12004, so the wait is a full
            // period rather than zero.
            var timeIteration = (int) (timeOfDay.TotalSeconds / _sandboxHealthCheckPeriod.TotalSeconds) + 1;
            return _sandboxHealthCheckPeriod * timeIteration - timeOfDay; 
        }

        private void OnSandboxRefused(string errorMessage)
        {
            // The error is always logged, but only the first refusal while active fails commands
            // and raises the event; the flag is cleared after the event.
            _logger.LogError(errorMessage);

            if (!_isSandboxActive)
                return;

            FailAllCommands(errorMessage);
            SandboxRefused?.Invoke(this, new SandboxEventArgs(_sandboxId, _pluginsAddressSpace));
            _isSandboxActive = false;
        }

        private void FailAllCommands(string reason)
        {
            // Each tracked command is failed and queues one state notice; the commands stay in the
            // dictionary.
            lock (this._commands)
            {
                foreach (var cmd in _commands.Values)
                {
                    cmd.Fail(reason);
                    _commandStatusBatchProcessor.Enqueue(new ObjectCommandState(cmd));
                }
            }
        }

        /// <summary>
        /// Был ли объект создан в песочнице.
        /// </summary>
        /// <param name="opcObject">Объект.</param>
        private bool IsCreatedInSandbox(IOpcObject opcObject)
        {
            // Null, an unset handle and a negative failure marker all count as not created; 0 and
            // positive handles count as created.
            if (opcObject == null)
            {
                return false;
            }

            if (opcObject.SandboxObject == null)
            {
                return false;
            }
            if ((long)opcObject.SandboxObject < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Тип команды, передаваемый плагину.
        /// </summary>
        /// <param name="command">Команда.</param>
        private CommandType GetCommandTypeForPlugin(IObjectCommand command)
        {
            // Only DigitalOn and DigitalOff can be replaced; every other command type is sent
            // unchanged.
            var type = command.Type;
            if (type != (CommandType)CimCommandsPlugin.CimCommandType.DigitalOn &&
                type != (CommandType)CimCommandsPlugin.CimCommandType.DigitalOff)
            {
                return command.Type;
            }

            // An unknown object keeps the original type.
            var obj = _space.GetObjectById(command.ObjectId);
            if (obj == null)
            {
                return command.Type;
            }

            // When on and off use the same output, the type is kept; otherwise DigitalOff is sent
            // instead, and OnCommandResult accepts either type in the result.
            if (CimCommandsExtensions.IsSameOutputForOnAndOff(obj))
            {
                return command.Type;
            }

            _logger.LogInformation("Заменяем команду {SrcCmd} на {DstCmd} для объекта {Object}, так как ТУ привязано к разным выходам",
                command.Type, (CommandType)CimCommandsPlugin.CimCommandType.DigitalOff, obj.FullName());
            return (CommandType)CimCommandsPlugin.CimCommandType.DigitalOff;
        }

        /// <inheritdoc cref="Valnevia.Services.CommandManager.ICommandManager.GetCommands(string, IEnumerable{CommandType})"/>
        public IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types)
        {
            // The user id is lowercased and compared as is with each command's stored
            // CommandUserName; a blank id matches every user.
            if (!string.IsNullOrWhiteSpace(userId))
                userId = userId.ToLower();
            var res = new List<IObjectCommand>();
            lock (this._commands)
            {
                // Null types means all types; the filter runs under the dictionary lock and a new
                // array is returned, so later changes to the dictionary do not affect it.
                res.AddRange(_commands.Values
                    .Where(c =>
                    {
                        if (!string.IsNullOrWhiteSpace(userId) && userId != c.CommandData.Get((int)PropertyType.CommandUserName, string.Empty))
                        {
                            return false;
                        }
                        if (types != null && !types.Contains(c.Type))
                        {
                            return false;
                        }

                        return true;
                    }));
            }

            return res.ToArray();
        }

        /// <inheritdoc cref="Valnevia.Services.CommandManager.ICommandManager.IsCreatedInSandbox"/>
        public bool IsCreatedInSandbox(IObject @object)
        {
            if (@object == null)
            {
                return false;
            }
            // The space object id is mapped to its plugin object first, and that object's sandbox
            // handle decides the answer.
            var opcObject = _pluginsAddressSpace.GetObjectBySpaceId(@object.Id);
            return IsCreatedInSandbox(opcObject);
        }

        /// <inheritdoc cref="Valnevia.Services.CommandManager.ICommandManager.PushCommand(IObjectCommand)"/>
        public bool PushCommand(IObjectCommand command)
        {
            // Each rejection marks the command failed, queues its state and returns false without
            // tracking it.
            if (!_isSandboxActive)
            {
                command.SetState(0, "Не запущена песочница", CommandResult.Failed);
                _commandStatusBatchProcessor.Enqueue(new ObjectCommandState(command));
                return false;
            }

            var obj = _pluginsAddressSpace.GetObjectBySpaceId(command.ObjectId);
            if (!IsCreatedInSandbox(obj))
            {
                var name = _space.GetObjectById(command.ObjectId)?.Name ?? string.Empty;
                command.SetState(0, $"Не найден соответствующий объект в песочнице для объекта Id={command.ObjectId} Name={name}", CommandResult.Failed);
                _commandStatusBatchProcessor.Enqueue(new ObjectCommandState(command));
                return false;
            }

            lock (this._commands)
            {
                // Registered before the push, so a result arriving while the push is in progress
                // finds the command; an existing entry with the same id is replaced.
                _commands[command.Id] = command;
            }

            var sbRes = MireRio.ObjectCommandResult.ocrUnsupported;
            var soId = (long)obj.SandboxObject;
            var properties = command.CommandData.Properties.ToArray();
            // One slot more than the command data, for the priority appended last.
            var args = new long[properties.Length + 1];
            var vars = new MireRio.Variant[properties.Length + 1];
            for (var ndx = 0; ndx < properties.Length; ndx++)
            {
                // Each argument is tagged with its definition type and carries its value as a
                // typed variant.
                args[ndx] = properties[ndx].Definition.Type;
                vars[ndx] = properties[ndx].Value.Create(properties[ndx].Definition.ValueType);
            }

            // Добавляем приоритет комманды
            args[properties.Length] = (int)PropertyType.Priority;
            vars[properties.Length] = ((int)command.Priority).Create(PropertyValueType.Int);

            // Ignore marks "no answer yet"; it is tested again after the push under the command's
            // lock, together with the matching lock in OnCommandResult.
            command.SetStateSilent(command.Progress, command.State, CommandResult.Ignore);
            lock (_runCancelLock)
            {
                // The sandbox receives the type from GetCommandTypeForPlugin, which may turn
                // DigitalOn into DigitalOff.
                sbRes = _sandboxPrx.PushCommand(
                    (long)GetCommandTypeForPlugin(command),
                    command.Id, soId, command.Period, args, vars);
            }

            lock (command)
            if (command.Result == CommandResult.Ignore)
            {
                // The sandbox's immediate answer is cast to CommandResult and kept only if no
                // callback has set a result in the meantime.
                command.SetStateSilent(command.Progress, command.State, (CommandResult)sbRes);
            }

            // Failed, Success and Canceled are final, so the command is dropped and false is
            // returned; any other result leaves it tracked and returns true.
            switch (command.Result)
            {
                case CommandResult.Failed:
                case CommandResult.Success:
                case CommandResult.Canceled:
                lock (this._commands)
                {
                    _commands.Remove(command.Id);
                }
                
                return false;
                default:
                return true;
            }
        }

        /// <inheritdoc cref="Valnevia.Services.CommandManager.ICommandManager.CancelCommand"/>
        public void CancelCommand(int id)
        {
            // Does nothing while inactive, for unknown ids, or when the object has no sandbox
            // handle.
            if (!_isSandboxActive)
            {
                return;
            }
            
            IObjectCommand command = null;
            lock (this._commands)
            {
                if (!_commands.TryGetValue(id, out command))
                {
                    return;
                }
            }

            var obj = _pluginsAddressSpace.GetObjectBySpaceId(command.ObjectId);
            if (!IsCreatedInSandbox(obj))
            {
                _logger.LogError(
                    $"Не удалось отменить командую объект ID={command.ObjectId} отсутствует в песочнице.");
                return;
            }

            var soId = (long)obj.SandboxObject;
            lock (_runCancelLock)
            {
                // A cancel is sent as a push with the cancel code, the same command id, period 0
                // and no arguments; its return value is not used here.
                _sandboxPrx.PushCommand((int)MireRio.SBCommands.CommandCancel, id, soId, 0, Array.Empty<long>(),
                    Array.Empty<MireRio.Variant>());
            }
        }

        /// <inheritdoc cref="Valnevia.Services.CommandManager.ICommandManager.CanExecute"/>
        public bool CanExecute(IObjectCommand command)
        {
            // True only while active and when the command's object has a non-negative sandbox
            // handle.
            if (!_isSandboxActive)
            {
                return false;
            }

            var obj = _pluginsAddressSpace.GetObjectBySpaceId(command.ObjectId);
            return IsCreatedInSandbox(obj);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The flag is cleared first, so pushes and property forwarding stop before teardown
            // starts.
            _isSandboxActive = false;
            _healthCheckCancellation?.Cancel();
            _propertiesBatchProcessor.Dispose();
            _commandStatusBatchProcessor.Dispose();

            _pluginsAddressSpace.ObjectCreated -= this._pluginsAddressSpace_ObjectCreated;
            // Unsubscribes from every property in the address space, not only those of objects
            // created successfully.
            foreach (var prop in PluginsAddressSpace.Properties)
            {
                prop.Changed -= AddressSpacePropertyOnChanged;
            }
            
            // Objects are destroyed while the proxy is still open; the proxy is disposed last.
            DestroyObjects();

            _sandboxConnectionProxy.Dispose();
        }

        /// <inheritdoc />
        public async Task Run(CancellationToken cancel)
        {
            _logger.LogInformation("Загрузка библиотек драйверов для песочницы Id={Id}...", _sandboxId);
            var sw = Stopwatch.StartNew();

            // Устанавливаем соединение с сервером песочницы
            _logger.LogTrace("Создание подключения к песочнице Id={Id}...", _sandboxId);
            try
            {
                // This connection is passed as the callback servant, and the returned proxy is
                // used for every outgoing call.
                _sandboxPrx = _sandboxConnectionProxy.Initialize(this);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при инициализации соединения с сервером песочницы ID={Id} PID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                throw;
            }

            _logger.LogTrace(
                "Создание подключения к песочнице Id={Id} PID={Pid} завершено за {Elapsed}.",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID, sw.Elapsed);

            _logger.LogTrace("Запуск механизма проверки доступности песочницы Id={Id} PID={Pid}...");
            // The returned task is not awaited, so the health-check loop runs alongside the rest
            // of startup.
            RunSandboxHealthCheck(cancel);
            _logger.LogTrace("Запуск механизма проверки доступности песочницы Id={Id} PID={Pid} завершен.");

            // Создаем в песочнице объекты из адресного пространства плагинов
            _logger.LogTrace("Создание объектов в песочнице Id={Id} PID={Pid}...",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID);

            try
            {
                // Creation runs on the thread pool; cancellation returns quietly and leaves the
                // sandbox inactive, while any other failure is logged and rethrown.
                await Task.Run(() => CreateObjects(cancel), cancel);
            }
            catch (OperationCanceledException)
            {
                // Не выводим в лог ошибку, если операция была отменена
                return;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при создании объектов в песочнице на запуске ID={Id} PID={Pid}",
                    _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                throw;
            }

            _logger.LogTrace("Создание объектов в песочнице Id={Id} PID={Pid} завершено за {Elapsed}.",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID, sw.Elapsed);

            _logger.LogTrace("Подписка на свойства объектов в песочнице Id={Id} PID={Pid}...",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID);
            try
            {
                // Subscription follows the same cancellation and error handling as creation.
                await Task.Run(() => SubscribeAll(cancel), cancel);
            }
            catch (OperationCanceledException)
            {
                // Не выводим в лог ошибку, если операция была отменена
                return;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при подписке на свойства объектов в песочнице на запуске ID={Id} PID={Pid}",
                   _sandboxId, _sandboxConnectionProxy.ServerProcessID);
                throw;
            }

            _logger.LogTrace("Подписка на свойства объектов в песочнице Id={Id} PID={Pid} завершена за {Elapsed}.",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID, sw.Elapsed);

            sw.Stop();

            _logger.LogInformation("Загрузка библиотек драйверов для песочницы Id={Id} PID={Pid} завершена за {Elapsed}.",
                _sandboxId, _sandboxConnectionProxy.ServerProcessID, sw.Elapsed);

            // Set only after both passes, so property changes and commands before this point are
            // not forwarded to the sandbox.
            _isSandboxActive = true;

            // The handler is attached after the flag is set; objects added before this are caught
            // by the loop below.
            _pluginsAddressSpace.ObjectCreated += this._pluginsAddressSpace_ObjectCreated;

            // Objects added while the sandbox started, after the first pass, are created now.
            foreach (var obj in ObjectTreeEnumerator(_pluginsAddressSpace.Root).Where(o => o.SandboxObject == null).ToArray())
                _pluginsAddressSpace_ObjectCreated(this, new ObjectCreatedArgs(obj.Parent, obj));
        }

        /// <inheritdoc />
        public Task Kill()
        {
            // No call is made when the sandbox is not active; any exception from the remote kill
            // is discarded.
            if (!_isSandboxActive)
            {
                return Task.CompletedTask;
            }

            return Task.Run(() =>
            {
                try
                {
                    _sandboxPrx.Kill();
                }
                catch
                {
                        
                }

            });
        }
    }
}
