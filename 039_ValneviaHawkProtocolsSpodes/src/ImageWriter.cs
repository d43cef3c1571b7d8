/*
 * Writes a software image to a device through the DLMS image transfer object, as a step machine
 * that the caller runs by alternating GetRequest and ParseReply. GetRequest encodes the request
 * for the current _step into the caller's buffer. ParseReply turns the reply into _stepResult and
 * lets a handler for that step choose the next _step, then tells the caller whether to request
 * again, stop with an error or finish. A run reads attributes of the transfer object, then
 * initiates or resumes the transfer, sends blocks, re-sends blocks the device still reports
 * missing, verifies, checks the info of the image to activate and activates it, polling the
 * transfer status after verify and after activate. Image data, block numbering and decoded
 * attribute values live in the ImageTransferContext that both methods share through _ctx.
 */
using Gurux.DLMS.Enums;
using Gurux.DLMS.Internal;
using Gurux.DLMS.Objects.Enums;
using Gurux.DLMS.Objects;
using ValneviaHawkProperties = Valnevia.Hawk.Protocols.Spodes.Properties.Resources;

using Microsoft.Extensions.Logging;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Класс для записи образа ПО
/// </summary>
internal sealed class ImageWriter : IImageWriter
{
    /// <summary>
    /// Список атрибутов объекта 0.0.44.0.0.255 для чтения
    /// </summary>
    private static readonly byte[] ImageTransferAttrList = [2, 4, 5, 7];

    /// <summary>
    /// Маска для чтения параметра
    /// </summary>
    private static readonly short ReadMask = 0x100;

    /// <summary>
    /// Шаги записи образа
    /// </summary>
    private enum ImageTransferStep : short
    {
        /// <summary>
        /// Нет действия
        /// </summary>
        None = 0X0,

        /// <summary>
        /// Инициализация передачи образа
        /// </summary>
        Init = 0X1,

        /// <summary>
        /// Процесс передачи образа
        /// </summary>
        Process = 0X2,

        /// <summary>
        /// Запрос чтения номера первого не переданного блока
        /// </summary>
        GetNonTrans = 0X3 | 0x100,

        /// <summary>
        /// Отправка блока
        /// </summary>
        SendNonTrans = 0X4,

        /// <summary>
        /// Верификация образа после передачи всех блоков
        /// </summary>
        Verify = 0x5,

        /// <summary>
        /// Запрос статуса передачи образа после верификации образа образа
        /// </summary>
        GetStatusVerify = 0X6 | 0x100,

        /// <summary>
        /// Запрос информации активируемого образа ПО (после верификации образа)
        /// </summary>
        GetInfo = 0X7 | 0x100,

        /// <summary>
        /// Активация образа
        /// </summary>
        Activate = 0X8,

        /// <summary>
        /// Запрос статуса передачи образа после активации образа
        /// </summary>
        GetStatusActivate = 0X9 | 0x100,

        /// <summary>
        /// Ошибка завершения операции
        /// </summary>
        Aborted = 0XA,

        /// <summary>
        /// Предварительное чтение данных для записи образа
        /// </summary>
        Prepare = 0X0C | 0x100,
        /// <summary>
        /// Prepare1 to Prepare3 follow Prepare one by one, so a step minus Prepare gives an index
        /// into ImageTransferAttrList; being built from Prepare, they also carry its read bit
        /// 0x100.
        /// </summary>
        Prepare1 = Prepare + 1,
        Prepare2 = Prepare + 2,
        Prepare3 = Prepare + 3
    }

    /// <summary>
    /// Sink for diagnostic text: request names and normal outcomes go out at Debug, failures at
    /// Error.
    /// </summary>
    private readonly Action<LogLevel, string> _logger;

    /// <summary>
    /// Transfer state built once in the constructor, then read and changed both by request building
    /// and by the reply handlers, for example NextBlockNumber and the device's first not
    /// transferred block number.
    /// </summary>
    private readonly ImageTransferContext _ctx;

    /// <summary>
    /// When set, the preparation reads go out as one ReadList request and come back in one reply;
    /// otherwise each attribute takes its own round trip from Prepare to Prepare3.
    /// </summary>
    private readonly bool _readListEnable;

    /// <summary>
    /// Outcome of the current reply: reset at the start of each ParseReply, set from the reply,
    /// then consumed by the handler of the current step.
    /// </summary>
    private SpodesResult _stepResult;

    /// <summary>
    /// Progress sink from the latest ParseReply call, kept so the handlers can report to it; it may
    /// be null, so every use goes through the null-conditional call.
    /// </summary>
    private IProgress? _progress;

    /// <summary>
    /// Current step. GetRequest reads it to choose a request, and the handlers move it on; None and
    /// Aborted make GetRequest return null.
    /// </summary>
    private ImageTransferStep _step;

    /// <summary>
    /// Used to find the image transfer object and to build and parse the attribute reads.
    /// </summary>
    private readonly SpodesProtocol _protocol;

    /// <summary>
    /// Класс для записи образа ПО
    /// </summary>
    /// <param name="spodesProtocol">протокол</param>
    /// <param name="imageContent">содержимое образа ПО</param>
    /// <param name="imageType">тип образа ПО</param>
    /// <param name="readListEnable">флаг чтения с помощью ReadList</param>
    /// <param name="logger">логгер</param>
    public ImageWriter(SpodesProtocol spodesProtocol, Stream imageContent, int imageType, bool readListEnable, Action<LogLevel, string> logger)
    {
        _logger = logger;
        _protocol = spodesProtocol;
        _readListEnable = readListEnable;

        // Construction fails with an exception unless the protocol knows the object as a
        // GXDLMSImageTransfer, so a writer always has a transfer object to work on.
        if (_protocol.GetObject(SpodesClass.ImageTransfer, "0.0.44.0.0.255") is not GXDLMSImageTransfer imageTransfer)
            throw new HawkUnknownParamIdException(5066550318989567UL);

        // The context gets the client, the object, the image stream and its type; its methods
        // later return the encoded commands for initiate, block transfer, verify and activate.
        _ctx = new ImageTransferContext(_protocol.Client, imageTransfer, imageContent, imageType);

        // Every run begins with the preparation reads, whatever image is written.
        _step = ImageTransferStep.Prepare;
    }

    /// <summary>
    /// Сформировать запрос
    /// </summary>
    /// <param name="buffer">буфер</param>
    /// <param name="requestName">имя запроса</param>
    /// <returns>сформированный запрос</returns>
    public List<ReadOnlyMemory<byte>>? GetRequest(Memory<byte> buffer, out string requestName)
    {
        // Set before the switch so the out parameter has a value even when no request is returned.
        requestName = string.Empty;

        switch (_step)
        {
            // None follows a successful activation and Aborted follows a fatal failure; null tells
            // the caller there is nothing more to send.
            case ImageTransferStep.None:
            case ImageTransferStep.Aborted:
                return null;

            case ImageTransferStep.Prepare:
            case ImageTransferStep.Prepare1:
            case ImageTransferStep.Prepare2:
            case ImageTransferStep.Prepare3:
                requestName = ValneviaHawkProperties.ReadImageTransferInfo;
                _logger.Invoke(LogLevel.Debug, requestName);

                // One ReadList request carries all four attributes at once, and ParseReply
                // finishes preparation from that single reply.
                if (_readListEnable)
                {
                    var list = ImageTransferAttrList.Select(attr => new SpodesParamId(SpodesClass.ImageTransfer, "0.0.44.0.0.255", attr)).ToList();

                    return _protocol.ReadListRequest(list, buffer);
                }
                else
                {
                    // The step's offset from Prepare picks the attribute: Prepare2 is Prepare + 2,
                    // so index 2 selects attribute 5.
                    byte attr = ImageTransferAttrList[(int)_step - (int)ImageTransferStep.Prepare];
                    return [_protocol.ReadRequest(SpodesClass.ImageTransfer, "0.0.44.0.0.255", attr, buffer)];
                }

            case ImageTransferStep.Init:
                requestName = ValneviaHawkProperties.ImageTransferInitiate;
                _logger.Invoke(LogLevel.Debug, requestName);

                // The context's commands are copied into the caller's buffer by ToRequestList;
                // block transfer, verify and activate go the same way.
                return ToRequestList(_ctx.ImageTransferInitiateRequest(), buffer);

            case ImageTransferStep.Process:
                requestName = ValneviaHawkProperties.BlockTransfer;
                _logger.Invoke(LogLevel.Debug, String.Format(ValneviaHawkProperties.BlockTransferWithNumber, _ctx.NextBlockNumber, _ctx.ImageBlockCount));

                // Sends the block at _ctx.NextBlockNumber; that number moves on only after
                // ParseReply sees the device confirm the block.
                return ToRequestList(_ctx.ImageOneBlockTransfer(), buffer);

            case ImageTransferStep.GetNonTrans:
                requestName = ValneviaHawkProperties.ReadFirstNotTransferredBlockNumber;
                _logger.Invoke(LogLevel.Debug, requestName);

                // Attribute 4 is the one the handlers later take from the context as
                // ImageFirstNotTransferredBlockNumber.
                return [_protocol.ReadRequest(SpodesClass.ImageTransfer, "0.0.44.0.0.255", 0x04, buffer)];

            case ImageTransferStep.SendNonTrans:
                requestName = ValneviaHawkProperties.BlockTransfer;

                // NextBlockNumber was set to this same number when the step was chosen, so
                // ImageOneBlockTransfer sends exactly the block the device reported missing.
                Int64 num = _ctx.ImageFirstNotTransferredBlockNumber;
                _logger.Invoke(LogLevel.Debug, String.Format(ValneviaHawkProperties.FirstNotTransferredBlockTransfer, num));

                return ToRequestList(_ctx.ImageOneBlockTransfer(), buffer);

            case ImageTransferStep.Verify:
                requestName = ValneviaHawkProperties.ImageVerify;
                _logger.Invoke(LogLevel.Debug, requestName);

                return ToRequestList(_ctx.ImageVerify(), buffer);

            // Both status polls send the same read of attribute 6; only the handler that
            // interprets the answer differs between the two steps.
            case ImageTransferStep.GetStatusVerify:
            case ImageTransferStep.GetStatusActivate:
                requestName = ValneviaHawkProperties.ReadImafeTransferStatus;
                _logger.Invoke(LogLevel.Debug, requestName);

                return [_protocol.ReadRequest(SpodesClass.ImageTransfer, "0.0.44.0.0.255", 0x06, buffer)];

            case ImageTransferStep.GetInfo:
                requestName = ValneviaHawkProperties.ReadImageToActivateInfo;
                _logger.Invoke(LogLevel.Debug, requestName);

                // The answer to this read must pass _ctx.CheckImageInfo(false) before activation
                // is requested.
                return [_protocol.ReadRequest(SpodesClass.ImageTransfer, "0.0.44.0.0.255", 0x07, buffer)];

            case ImageTransferStep.Activate:
                requestName = ValneviaHawkProperties.ImageActivate;
                _logger.Invoke(LogLevel.Debug, requestName);

                return ToRequestList(_ctx.ImageActivate(), buffer);

            default:
                return null;
        }
    }

    /// <summary>
    /// Распарсить ответ
    /// </summary>
    /// <param name="reply">ответ</param>
    /// <param name="progress">прогресс</param>
    /// <returns>результат записи</returns>
    public ImageWriteResult ParseReply(SpodesReply reply, IProgress? progress)
    {
        // Stored because the handlers called below take no progress parameter.
        _progress = progress;
        // Reset so that a result left over from an earlier reply cannot decide this step.
        _stepResult = SpodesResult.Ok;

        // Steps with the 0x100 bit are attribute reads, so their success comes from parsing the
        // read answer rather than from reply.Result.
        if (((Int16)_step & ReadMask) != 0)
        {
            // With ReadList all four attributes come back in one reply at the Prepare step, so the
            // Prepare1..Prepare3 round trips are skipped and preparation finishes at once. The
            // step fails when any of the four reads failed.
            if (_step == ImageTransferStep.Prepare && _readListEnable)
            {
                var list = ImageTransferAttrList.Select(attr => new SpodesParamId(SpodesClass.ImageTransfer, "0.0.44.0.0.255", attr)).ToList();

                var results = _protocol.ParseReadListAnswer(list, reply);
                _stepResult = results.All(r => r.ReadResult == ReadParamResultCode.Ok) ? SpodesResult.Ok : SpodesResult.OtherReason;
                return OnPrepareComplete();
            }
            else
            {
                byte attr = 0x0;

                switch (_step)
                {
                    case ImageTransferStep.Prepare:
                    case ImageTransferStep.Prepare1:
                    case ImageTransferStep.Prepare2:
                    case ImageTransferStep.Prepare3:
                        // Same offset as in GetRequest, so the answer is parsed against the
                        // attribute that was actually requested.
                        attr = ImageTransferAttrList[(int)_step - (int)ImageTransferStep.Prepare];
                    break;

                    case ImageTransferStep.GetNonTrans:
                        attr = 0x04;
                    break;

                    case ImageTransferStep.GetStatusVerify:
                    case ImageTransferStep.GetStatusActivate:
                        attr = 0x06;
                    break;

                    case ImageTransferStep.GetInfo:
                        attr = 0x07;
                    break;
                }

                var paramId = new SpodesParamId(SpodesClass.ImageTransfer, "0.0.44.0.0.255", attr);

                var result = _protocol.ParseReadAnswer(paramId, reply);
                // Every failed read becomes OtherReason, so handlers of read steps see only Ok or
                // OtherReason.
                _stepResult = result.ReadResult == ReadParamResultCode.Ok ? SpodesResult.Ok : SpodesResult.OtherReason;
            }
        }
        else
        {
            // Initiate, block, verify and activate keep the reply's own result, which lets the
            // handlers tell DataBlockUnavailable and TemporaryFailure apart from other failures.
            _stepResult = reply.Result;
        }

        // _step is still the step this reply answers; each handler below picks the next one.
        switch (_step)
        {
            case ImageTransferStep.Prepare:
            case ImageTransferStep.Prepare1:
            case ImageTransferStep.Prepare2:
                // Without ReadList, Prepare to Prepare2 only move on to the next attribute read;
                // _stepResult is judged by OnPrepareComplete after Prepare3.
                _step = _step + 1;
                return ImageWriteResult.NeedGetRequest;

            case ImageTransferStep.Prepare3:
                return OnPrepareComplete();

            case ImageTransferStep.Init:
                return OnImageTransferInitiate();

            case ImageTransferStep.Process:
                return OnImageBlockTrasfer();

            case ImageTransferStep.GetNonTrans:
                return OnImageFirstNotTransferredBlockNumber();

            case ImageTransferStep.SendNonTrans:
                return OnImageFirstNotTransferredBlockTransfer();

            case ImageTransferStep.Verify:
                return OnImageVerify();

            case ImageTransferStep.GetStatusVerify:
                return OnImageTransferStatusForVerify();

            case ImageTransferStep.GetInfo:
                return OnImageToActivateInfo();

            case ImageTransferStep.Activate:
                return OnImageActivate();

            case ImageTransferStep.GetStatusActivate:
                return OnImageTransferStatusForActivate();

            default:
                return ImageWriteResult.Error;
        }
    }

    /// <summary>
    /// Контертировать команды в список запросов
    /// </summary>
    /// <param name="requests">команды</param>
    /// <param name="buffer">буфер</param>
    /// <returns>список запросов</returns>
    private List<ReadOnlyMemory<byte>> ToRequestList(byte[][] requests, Memory<byte> buffer)
    {
        List<ReadOnlyMemory<byte>> list = new ();

        // Commands are packed back to back: for commands of 10 and 20 bytes the slices cover bytes
        // 0 to 9 and 10 to 29. Each entry is a view into the caller's buffer, so the list holds
        // only until that buffer is reused, and a buffer shorter than the total length makes Slice
        // throw.
        Int32 offset = 0;
        foreach (var cmd in requests)
        {
            var request = buffer.Slice(offset, cmd.Length);
            cmd.CopyTo(request);

            list.Add(request);
            offset += cmd.Length;
        }

        return list;
    }

    /// <summary>
    /// Обработать результат операции - Чтение информации об объекте ImageTransfer
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnPrepareComplete()
    {
        // Judges either the combined ReadList outcome or the result of the last single read.
        if (_stepResult != SpodesResult.Ok)
        {
            var message = ValneviaHawkProperties.ReadImageTransferInfoFail;
            _progress?.Notify(message);
            _logger.Invoke(LogLevel.Error, message);
            return ImageWriteResult.Error;
        }

        // The enabled flag comes from the attributes just read; when the device reports transfer
        // disabled, the run aborts.
        if (!_ctx.ImageTransferEnabled)
        {
            var message = ValneviaHawkProperties.ImageTransferNotEnable;
            _progress?.Notify(message);
            _logger.Invoke(LogLevel.Error, message);
            _step = ImageTransferStep.Aborted;
            return ImageWriteResult.Error;
        }

        // Init is the default next step; the checks below may switch to resuming an interrupted
        // transfer instead.
        _step = ImageTransferStep.Init;
        _progress?.Notify(ValneviaHawkProperties.ImageTransferInitiate);

        // Image info is compared only when the device reports a partly received image; on a match
        // CheckImageInfo sets Process, and the initiate request is skipped.
        if (CheckNotTransferredBlockNumber())
            CheckImageInfo();

        return ImageWriteResult.NeedGetRequest;
    }

    /// <summary>
    /// Обработать результат операции - ImageTransferInitiate
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageTransferInitiate()
    {
        if (_stepResult != SpodesResult.Ok)
        {
            var message = ValneviaHawkProperties.ImageTransferInitiateFail;
            _progress?.Notify(message);
            _logger.Invoke(LogLevel.Error, message);
            _step = ImageTransferStep.Aborted;
            return ImageWriteResult.Error;
        }

        _logger.Invoke(LogLevel.Debug, "Инициализация передачи образа подтверждена");

        // Blocks are built only once, so a restart after DataBlockUnavailable, or an Init that
        // follows the resume check, keeps the blocks already generated.
        if (_ctx.ImageBlockCount == 0)
        {
            _logger.Invoke(LogLevel.Debug, "Формируем блоки данных для передачи образа...");

            _ctx.GenerateImageBlocks();

            _logger.Invoke(LogLevel.Debug, $"Сформировано блоков данных для передачи образа: {_ctx.ImageBlockCount}");
        }

        _step = ImageTransferStep.Process;
        return ImageWriteResult.NeedGetRequest;
    }

    /// <summary>
    /// Обработать результат операции - OnImageBlockTrasfer
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageBlockTrasfer()
    {
        if (_stepResult == SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Debug, $"Успешно передан блок номер {_ctx.NextBlockNumber}");

            // The returned number is compared with the block count; once it reaches
            // ImageBlockCount, each block has gone out once, and the device is asked which block
            // it still lacks.
            Int64 lastBlock = _ctx.IncrementNextBlockNumber();

            if (lastBlock >= _ctx.ImageBlockCount)
            {
                _step = ImageTransferStep.GetNonTrans;
                _progress?.Notify(ValneviaHawkProperties.ReadFirstNotTransferredBlockNumber);
            }
            else
            {
                _progress?.Notify(_ctx.PercentCompleted, ValneviaHawkProperties.BlockTransferWithNumber, _ctx.NextBlockNumber, _ctx.ImageBlockCount);
            }

            return ImageWriteResult.NeedGetRequest;
        }

        // On DataBlockUnavailable the transfer restarts from block 0 with a new initiate and keeps
        // the generated blocks.
        if (_stepResult == SpodesResult.DataBlockUnavailable)
        {
            _ctx.NextBlockNumber = 0x00;
            _step = ImageTransferStep.Init;
            _progress?.Notify(ValneviaHawkProperties.ImageTransferInitiate);
            return ImageWriteResult.NeedGetRequest;
        }

        {
            // Any other result aborts the run.
            var message = ValneviaHawkProperties.BlockTransferFail;
            _progress?.Notify(message);
            _logger.Invoke(LogLevel.Error, message);

            _step = ImageTransferStep.Aborted;
            return ImageWriteResult.Error;
        }
    }

    /// <summary>
    /// Обработать результат операции - OnImageFirstNotTransferredBlockNumber
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageFirstNotTransferredBlockNumber()
    {
        // A failed read of the missing block number aborts the run.
        if (_stepResult != SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Error, $"Запрос номера первого непереданного блока отклонен: {_stepResult}");
            _step = ImageTransferStep.Aborted;
            return ImageWriteResult.Error;
        }

        Int64 number = _ctx.ImageFirstNotTransferredBlockNumber;
        _logger.Invoke(LogLevel.Debug, $"Получен номер первого непереданного блока: {number}");

        // A number at or past the block count means the device holds every block. With 100 blocks,
        // a reported 100 leads to verification, while a reported 37 makes block 37 the next one
        // sent.
        if (number >= _ctx.ImageBlockCount)
        {
            _step = ImageTransferStep.Verify;
            _progress?.Notify(ValneviaHawkProperties.ImageVerify);
        }
        else
        {
            _step = ImageTransferStep.SendNonTrans;
            _progress?.Notify(ValneviaHawkProperties.BlockTransfer);
            _ctx.NextBlockNumber = number;
        }

        return ImageWriteResult.NeedGetRequest;
    }

    /// <summary>
    /// Обработать результат операции - OnImageFirstNotTransferredBlockTransfer
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageFirstNotTransferredBlockTransfer()
    {
        var num = _ctx.ImageFirstNotTransferredBlockNumber;

        if (_stepResult == SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Debug, $"Передача блока номер {num} завершена успешно");

            // After each re-sent block the device is asked again, so GetNonTrans and SendNonTrans
            // alternate until no block is missing.
            _step = ImageTransferStep.GetNonTrans;
            return ImageWriteResult.NeedGetRequest;
        }

        _logger.Invoke(LogLevel.Error, $"Передача непереданного блока номер {num} отклонена:{_stepResult}");
        _progress?.Notify(ValneviaHawkProperties.BlockTransferFail);

        _step = ImageTransferStep.Aborted;
        return ImageWriteResult.Error;
    }

    /// <summary>
    /// Обработать результат операции - OnImageVerify
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageVerify()
    {
        // Ok means the verify request was accepted; the final outcome comes from the status poll.
        if (_stepResult == SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Debug, "Верификация образа ПО успешно завершена");

            _step = ImageTransferStep.GetStatusVerify;
            _progress?.Notify(ValneviaHawkProperties.ReadImafeTransferStatus);
            return ImageWriteResult.NeedGetRequest;
        }

        // TemporaryFailure means verification is still running, so the writer polls the status
        // instead of failing.
        if (_stepResult == SpodesResult.TemporaryFailure)
        {
            _logger.Invoke(LogLevel.Debug, "Запускаем цикл ожидания завершения верификации файла ПО...");

            _step = ImageTransferStep.GetStatusVerify;
            return ImageWriteResult.NeedGetRequest;
        }

        _logger.Invoke(LogLevel.Error, $"Верификация образа ПО завершилась неудачей: {_stepResult}");
        _progress?.Notify(ValneviaHawkProperties.ImageVerifyFail);
        _step = ImageTransferStep.Aborted;
        return ImageWriteResult.Error;
    }

    /// <summary>
    /// Обработать результат операции - OnImageActivate
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageActivate()
    {
        if (_stepResult == SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Debug, "Активация образа ПО успешно принята");

            _step = ImageTransferStep.GetStatusActivate;
            _progress?.Notify(ValneviaHawkProperties.ReadImafeTransferStatus);

            return ImageWriteResult.NeedGetRequest;
        }

        if (_stepResult == SpodesResult.TemporaryFailure)
        {
            _logger.Invoke(LogLevel.Debug, "Запускаем цикл ожидания завершения активации файла ПО...");

            _step = ImageTransferStep.GetStatusActivate;
            return ImageWriteResult.NeedGetRequest;
        }

        _logger.Invoke(LogLevel.Error, $"Активация образа ПО завершилась неудачей: {_stepResult}");
        _progress?.Notify(ValneviaHawkProperties.ImageActivateFail);
        _step = ImageTransferStep.Aborted;
        return ImageWriteResult.Error;
    }

    /// <summary>
    /// Обработать результат операции - OnImageTransferStatusForVerify
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageTransferStatusForVerify()
    {
        // A rejected status read returns Error and leaves the step unchanged.
        if (_stepResult != SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Error, $"Запрос статуса передачи образа отклонен: {_stepResult}");
            return ImageWriteResult.Error;
        }

        ImageTransferStatus status = _ctx.ImageTransferStatus;
        _logger.Invoke(LogLevel.Debug, $"Получен статус передачи образа ПО: {status}");

        // While verification runs, the step stays GetStatusVerify, so the next GetRequest reads
        // the status again; polling repeats as long as the device reports this status.
        if (status == ImageTransferStatus.VerificationInitiated)
            return ImageWriteResult.NeedGetRequest;

        if (status == ImageTransferStatus.VerificationSuccessful)
        {
            _logger.Invoke(LogLevel.Debug, "Статус: Верификация образа ПО успешно завершена");

            _step = ImageTransferStep.GetInfo;
            _progress?.Notify(ValneviaHawkProperties.ReadImageToActivateInfo);
            return ImageWriteResult.NeedGetRequest;
        }

        if (status == ImageTransferStatus.VerificationFailed)
        {
            _logger.Invoke(LogLevel.Error, "Статус: Верификация образа ПО завершилась неудачей");
            _progress?.Notify(ValneviaHawkProperties.ImageVerifyFail);
            _step = ImageTransferStep.Aborted;
            return ImageWriteResult.Error;
        }

        // Any status other than the three checked above also moves on to reading the image info.
        _step = ImageTransferStep.GetInfo;
        return ImageWriteResult.NeedGetRequest;
    }

    /// <summary>
    /// Обработать результат операции - OnImageToActivateInfo
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageToActivateInfo()
    {
        if (_stepResult != SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Error, $"Запрос информации текущего образа ПО отклонен: {_stepResult}");
            return ImageWriteResult.Error;
        }

        // The info read at GetInfo must pass the context's check before activation is requested;
        // otherwise the run aborts.
        if (_ctx.CheckImageInfo(false))
        {
            _logger.Invoke(LogLevel.Debug, "Проверка информации активируемого образа ПО пройдена");
            _step = ImageTransferStep.Activate;
            return ImageWriteResult.NeedGetRequest;
        }

        _logger.Invoke(LogLevel.Error, "Проверка информации текущего образа ПО не пройдена");
        _step = ImageTransferStep.Aborted;
        return ImageWriteResult.Error;
    }

    /// <summary>
    /// Обработать результат операции - OnImageTransferStatusForActivate
    /// </summary>
    /// <returns>следующий шаг записи образа</returns>
    private ImageWriteResult OnImageTransferStatusForActivate()
    {
        if (_stepResult != SpodesResult.Ok)
        {
            _logger.Invoke(LogLevel.Error, $"Запрос статуса отклонен: {_stepResult}");
            return ImageWriteResult.Error;
        }

        ImageTransferStatus status = _ctx.ImageTransferStatus;
        _logger.Invoke(LogLevel.Debug, $"Получен статус передачи образа ПО: {status}");

        // Same polling as for verification: the step stays GetStatusActivate while activation is
        // in progress.
        if (status == ImageTransferStatus.ActivationInitiated)
            return ImageWriteResult.NeedGetRequest;

        // NotInitiated after activation also counts as success; setting None makes later
        // GetRequest calls return null.
        if (status == ImageTransferStatus.ActivationSuccessful || status == ImageTransferStatus.NotInitiated)
        {
            _logger.Invoke(LogLevel.Debug, "Статус: Активация образа ПО успешно завершена");
            _step = ImageTransferStep.None;
            return ImageWriteResult.Success;
        }

        // Activation failure returns Error and leaves the step unchanged.
        if (status == ImageTransferStatus.ActivationFailed)
        {
            _logger.Invoke(LogLevel.Error, "Статус: Активация образа ПО завершилась неудачей");
            _progress?.Notify(ValneviaHawkProperties.ImageActivateFail);

            return ImageWriteResult.Error;
        }

        // Any other status also ends the run as a success.
        _step = ImageTransferStep.None;
        return ImageWriteResult.Success;
    }

    /// <summary>
    /// Проверить номер первого непереданного блока
    /// </summary>
    /// <returns>актуальность передачи</returns>
    private Boolean CheckNotTransferredBlockNumber()
    {
        Int64 imageFirstNotTransferred = _ctx.ImageFirstNotTransferredBlockNumber;
        // The device's first not transferred block number, read during preparation, is compared
        // with the block count from GetImageBlockCount to decide whether to resume.
        Int64 imageBlockCount = _ctx.GetImageBlockCount();

        // Resume only when the device holds some but not all blocks. With 100 blocks, 37 resumes
        // at block 37, while 0, 100 or more start from block 0.
        if (imageFirstNotTransferred > 0 && imageFirstNotTransferred < imageBlockCount)
        {
            // Blocks are built before Init, so a later Init does not rebuild them and
            // NextBlockNumber points into an existing block list.
            _ctx.GenerateImageBlocks();
            _ctx.NextBlockNumber = imageFirstNotTransferred;

            _logger.Invoke(LogLevel.Debug, $"Устройство ожидает блок номер {imageFirstNotTransferred}");
            return true;
        }

        _ctx.NextBlockNumber = 0x00;
        return false;
    }

    /// <summary>
    /// Проверить информацию об образе
    /// </summary>
    private void CheckImageInfo()
    {
        // On a mismatch the step stays Init and numbering restarts at 0, so the device gets a
        // fresh initiate before any block.
        if (!_ctx.CheckImageInfo(true))
        {
            _logger.Invoke(LogLevel.Debug, "Проверка информации текущего образа ПО не пройдена.\nНачинаем новую инициализацию передачи");
            _ctx.NextBlockNumber = 0x00;
            return;
        }

        _logger.Invoke(LogLevel.Debug, $"Проверка информации активируемого образа ПО пройдена\nВозобновляем передачу образа с блока номер {_ctx.NextBlockNumber}");
        // A match skips Init, and the next GetRequest sends block NextBlockNumber directly.
        _step = ImageTransferStep.Process;
    }
}
