/*
 * Builds DLMS/HDLC request frames with one Gurux GXDLMSSecureClient and turns the frames that come
 * back into typed read, write and method results. Each request builder copies the library's byte
 * chunks end to end into a caller-supplied Memory and returns slices of that same memory. Each
 * parser works on a SpodesReply that CollectReply filled frame by frame. Every builder and parser
 * shares the Client's object list, ciphering counter and connection state, so a session runs SNRM,
 * then AARQ/AARE, then the challenge exchange when ParseAAREResponse asks for it, then data
 * services, then disconnect. Outgoing values pass through ConvertToDLMSDataType and incoming ones
 * through ConvertToSpodesValue.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Objects;
using Gurux.DLMS.Secure;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Extensions;
using GXDataType = Gurux.DLMS.Enums.DataType;

[assembly: InternalsVisibleTo("Valnevia.Hawk.Protocols.Spodes.Tests")]

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Реализует протокол по спецификации Spodes.
/// </summary>
public sealed class SpodesProtocol : ISpodesProtocol
{
	
	/// <summary>
	/// Частные переменные.
	/// </summary>
	private readonly string _name;
	/// <summary>
	/// Receives every diagnostic message, including those that ImageWriter reports through
	/// LogWrite.
	/// </summary>
	private readonly ILogger _logger;
	/// <summary>
	/// Optional callback that gets the ciphering invocation counter after frames are decoded. When
	/// it is null, the counter is not passed anywhere.
	/// </summary>
	private readonly Action<uint>? _saveIC;

	/// <summary>
	/// Gurux DLMS <see cref="GXDLMSSecureClient"/>.
	/// </summary>
	internal readonly GXDLMSSecureClient Client;
	
	/// <summary>
	/// В конструкторе создается клиент <see cref="GXDLMSSecureClient"/>, с указанными параметрами.
	/// </summary>
	/// <param name="name">Наименование устройства (логин + IP).</param>
	/// <param name="settings">Параметры протокола.</param>
	/// <param name="logger">Используемый для диагностики логгер.</param>
	/// <param name="SaveIC">Метод, который сохраняет Invocation Counter.</param>
	public SpodesProtocol(string name, SpodesSettings settings, ILogger logger, Action<uint>? SaveIC = null)
	{
		// _name only prefixes log messages so that several devices can be told apart in one log.
		_name = name;
		_logger = logger;
		_saveIC = SaveIC;
		// A fresh settings object is filled from SpodesSettings before the client is created, so
		// the addressing and authentication chosen there are fixed for the life of this instance.
		GXDLMSSettings s = new GXDLMSSettings();
		settings.FillGXDLMSSettings(s);
		Client = new GXDLMSSecureClient(s);
		// Ciphering keys, system title and starting invocation counter are set only for GMAC. With
		// any other algorithm the client keeps the library's default ciphering state.
		if (settings.EncryptionAlgorithm == EncryptionAlgorithm.GMAC)
		{
			// On .NET Core the windows-1251 code page is available only after a
			// CodePagesEncodingProvider is registered; otherwise GetEncoding throws here. The same
			// holds for every windows-1251 use below.
			Client.Ciphering.SystemTitle = Encoding.GetEncoding("windows-1251").GetBytes(settings.ClientSystemTitle);
			Client.Ciphering.Security = settings.SecurityPolicy.ToGXDLMSSecurity();
			// Convert.FromHexString throws FormatException for odd-length or non-hex key strings,
			// so a bad key makes construction fail.
			Client.Ciphering.AuthenticationKey = Convert.FromHexString(settings.AuthenticationKey);
			Client.Ciphering.BlockCipherKey = Convert.FromHexString(settings.EncryptionKey);
			Client.Ciphering.InvocationCounter = settings.InvocationCounter;
		}

		// Fixed at 2048 bytes, and MaxReplyLength returns the same value, so callers should size
		// buffers for at least this many bytes.
		MaxRequestLength = 2048;
	}

	
	///<inheritdoc/>
	public ProtocolType Type => ProtocolType.Server;

	///<inheritdoc/>	
	public int MaxRequestLength { get; }

	///<inheritdoc/>	
	public int MaxReplyLength => MaxRequestLength;

	/// <inheritdoc/>	
	public bool CheckFrameLength(ReadOnlyMemory<byte> buffer)
	{
		// Copies the received bytes into a Gurux buffer so that the library can read the frame
		// length from the header.
		GXByteBuffer gb = new GXByteBuffer((ushort)buffer.Length);
		gb.Set(buffer.Span);
		int frameSize = Client.GetFrameSize(gb);
		// A complete frame needs frameSize + 2 bytes. For example, a reported frameSize of 30
		// needs at least 32 received bytes, so 31 bytes return false and the caller waits for more
		// data. A size of 0 or 1 is treated as not yet known.
		if (frameSize <= 1 || buffer.Length < frameSize + 2)
		{
			return false;
		}

		return true;
	}

	/// <summary>Запрос SNRM (HDLC link setup).</summary>
	/// <param name="buffer">Буфер для записи пакета.</param>
	/// <returns>Срез памяти пакета.</returns>
	public ReadOnlyMemory<byte> SNRMRequest(Memory<byte> buffer)
	{
		// The client builds the whole SNRM frame. CopyTo throws ArgumentException when the buffer
		// is shorter than the frame.
		byte[] snrmRequest = Client.SNRMRequest();
		snrmRequest.CopyTo(buffer);
		// The returned slice aliases the caller's buffer, so the buffer must not be reused until
		// the frame has been sent.
		return buffer.Slice(0, snrmRequest.Length);
	}

	/// <summary>Парсинг ответа на SNRM.</summary>
	/// <param name="reply">Данные ответа.</param>
	/// <returns>Результат парсинга.</returns>
	public SpodesResult ParseSNRMAnswer(SpodesReply reply)
	{
		try
		{
			// Parsing the UA response lets the client take on the link parameters the device
			// answered with. Only GXDLMSException is turned into OtherReason; other exceptions
			// reach the caller.
			Client.ParseUAResponse(reply.ReplyData.Data);
			return SpodesResult.Ok;
		}
		catch (GXDLMSException ex)
		{
			_logger.LogError(ex, "{Name}: Ошибка в ответе на SNRM", _name);
			return SpodesResult.OtherReason;
		}
	}

	/// <summary>Запрос AARQ (Association request).</summary>
	/// <param name="buffer">Буфер для записи пакетов.</param>
	/// <returns>Список срезов памяти пакетов (чанков).</returns>
	public List<ReadOnlyMemory<byte>> AARQRequest(Memory<byte> buffer)
	{
		// The AARQ may come back in several chunks. They are laid out one after another in buffer,
		// and each returned slice points at its own region.
		byte[][] data = Client.AARQRequest();
		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		// buffer must hold the sum of all chunk lengths, or Slice throws
		// ArgumentOutOfRangeException partway through the loop. The same copy loop is used by
		// every multi-chunk request below.
		foreach (byte[] chunk in data)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public AAREResult ParseAAREResponse(SpodesReply reply)
	{
		// A service error already recorded by CollectReply stops parsing before the AARE body is
		// touched. Only error 0x06 maps to AccessDenied; any other non-zero value maps to
		// OtherReason.
		if (reply.ServiceError != 0)
		{
			_logger.LogError("{Name}: Сеанс с устройством не открыт: {Msg}", _name, reply.ServiceErrorMessage);
			return new AAREResult(
				reply.ServiceError == 0x06 ? SpodesResult.AccessDenied : SpodesResult.OtherReason, Conformance.None, false);
		}

		try
		{
			Client.ParseAAREResponse(reply.ReplyData.Data);
			// A challenge round trip is required only when the library reports that authentication
			// is still pending and the client address is neither 100 nor 101.
			bool needStsChallengeAnswer = Client.IsAuthenticationRequired &&
				Client.ClientAddress is not (100 or 101);
			// Without a pending challenge the association is complete, so the DLMS state is set
			// now. IsSessionOpen can then return true straight after the AARE.
			if (!needStsChallengeAnswer)
			{
				Client.SetConnectionState(ConnectionState.Dlms);
			}

			// When the third argument is true, the caller has to run ApplicationAssociationRequest
			// and ParseApplicationAssociationAnswer before any data request.
			return new AAREResult(SpodesResult.Ok, Client.NegotiatedConformance, needStsChallengeAnswer);
		}
		catch (GXDLMSExceptionResponse ex)
		{
			// Every failure path returns the same shape, with no conformance and no challenge, so
			// callers never see a partly negotiated association.
			_logger.LogError(ex, "{Name}: Сеанс с устройством не открыт", _name);
			return new AAREResult(SpodesResult.OtherReason, Conformance.None, false);
		}
		catch (GXDLMSException ex)
		{
			_logger.LogError(ex, "{Name}: Сеанс с устройством не открыт", _name);
			return new AAREResult(SpodesResult.OtherReason, Conformance.None, false);
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "{Name}: Сеанс с устройством не открыт", _name);
			return new AAREResult(SpodesResult.OtherReason, Conformance.None, false);
		}
	}

	/// <summary>Запрос ApplicationAssociation (STS challenge-request) в рамках AARQ Association request.</summary>
	/// <param name="buffer">Буфер для записи пакетов.</param>
	/// <returns>Список срезов памяти пакетов (чанков).</returns>
	public List<ReadOnlyMemory<byte>> ApplicationAssociationRequest(Memory<byte> buffer)
	{
		// The challenge reply is built by the client from the challenge it stored while parsing
		// the AARE, so this must follow ParseAAREResponse on the same instance.
		byte[][] data = Client.GetApplicationAssociationRequest();
		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		foreach (byte[] chunk in data)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <summary>Парсинг ответа на ApplicationAssociation (STS challenge-request) в рамках AARQ Association request.</summary>
	/// <param name="reply">Данные ответа.</param>
	/// <returns>Результат парсинга.</returns>
	public SpodesResult ParseApplicationAssociationAnswer(SpodesReply reply)
	{
		try
		{
			// This is where the device's answer to the challenge is checked. A rejection or a
			// malformed answer becomes OtherReason without a device name in the log.
			Client.ParseApplicationAssociationResponse(reply.ReplyData.Data);
			return SpodesResult.Ok;
		}
		catch (GXDLMSExceptionResponse ex)
		{
			_logger.LogError(ex, "Ошибка аутентификации");
			return SpodesResult.OtherReason;
		}
		catch (GXDLMSException ex)
		{
			_logger.LogError(ex, "Ошибка аутентификации");
			return SpodesResult.OtherReason;
		}
	}

	/// <summary>
	/// Разрывает сессию с устройством.
	/// </summary>
	/// <param name="buffer">Буфер для записи пакета.</param>
	/// <returns>Срез памяти пакета.</returns>
	public ReadOnlyMemory<byte> DisconnectRequest(Memory<byte> buffer)
	{
		// The client builds the frame that ends the session, using the current connection state.
		byte[] disconnectRequest = Client.DisconnectRequest(true);
		disconnectRequest.CopyTo(buffer);
		return buffer.Slice(0, disconnectRequest.Length);
	}

	/// <summary>
	/// Проверяем что получили полный ответ и WR сформирован корректно.
	/// </summary>
	/// <param name="frame">Фрейм.</param>
	/// <param name="reply">Данные ответа.</param>
	public void CollectReply(ReadOnlySpan<byte> frame, SpodesReply reply)
	{
		// Decodes one received frame into reply.ReplyData. Across calls, reply collects the blocks
		// of a segmented answer.
		GXByteBuffer byteBuffer = new GXByteBuffer((ushort)frame.Length);
		byteBuffer.Set(frame);
		try
		{
			// In the code below, the bool returned by GetData decides whether PreprocessReply
			// runs; a false result only logs an error.
			bool isNotify = Client.GetData(byteBuffer, reply.ReplyData, null);
			// With HighGMAC every decoded frame can move the invocation counter forward, so it is
			// handed to _saveIC after each frame. A restarted session can then resume from the
			// stored value.
			if (Client.Settings.Authentication == Authentication.HighGMAC)
			{
				uint ic = Client.Ciphering.InvocationCounter;
				_logger.LogDebug($"{_name}: InvocationCounter = {ic}");
				_saveIC?.Invoke(ic);
			}

			if (!isNotify)
			{
				_logger.LogError("{Name}: Не смогли получить данные из кадра", _name);
			}
			else
			{
				PreprocessReply(reply);
			}
		}
		catch (GXDLMSException ex)
		{
			// Each handler marks the reply as failed only when no error code is set yet, so an
			// error code the library already stored is kept.
			if (reply.ReplyData.Error == 0)
			{
				//Make sure that error is set.
				reply.ReplyData.Error = (short)SpodesResult.OtherReason;
			}

			// The library's error code and message are copied into the reply. ParseAAREResponse
			// and the reply consumers read them later.
			reply.ServiceError = (short)ex.ErrorCode;
			reply.ServiceErrorMessage = ex.Message;
			_logger.LogError(ex, "{Name}: Ошибка получения данных из кадра", _name);
		}
		catch (GXDLMSExceptionResponse ex)
		{
			if (reply.ReplyData.Error == 0)
			{
				//make sure that error is set.
				reply.ReplyData.Error = (short)SpodesResult.OtherReason;
			}

			// Here the service error comes from the exception response itself, and nothing is
			// logged in this handler.
			reply.ServiceError = (int)ex.ExceptionServiceError;
			reply.ServiceErrorMessage = ex.Message;
			// Счётчик блокирует вход при 10 неудачных аутентификациях. Из 10 попыток 9 неудачных приемлемо, но 10... мы отнимаем уже 20 попыток!
			_saveIC?.Invoke(Client.Ciphering.InvocationCounter);
		}
		catch (GXDLMSCipherException ex)
		{
			// A cipher failure always produces service error 0x05, whatever the exception
			// contains.
			if (reply.ReplyData.Error == 0)
			{
				//make sure that error is set.
				reply.ReplyData.Error = (short)SpodesResult.OtherReason;
			}

			reply.ServiceError = 0x05; // Вход по паролю не удался SpodesServiceError;
			reply.ServiceErrorMessage = ex.Message;
			_logger.LogError(ex, "{Name}: ", _name);
		}
	}

	/// <summary>Запрос ReceiverReady.</summary>
	/// <param name="buffer">Буфер для записи пакета.</param>
	/// <param name="reply">Данные ответа.</param>
	/// <returns>Срез памяти пакета.</returns>
	public ReadOnlyMemory<byte> ReceiverReady(Memory<byte> buffer, SpodesReply reply)
	{
		// Asks the device for the next block of a segmented reply. The client takes the current
		// block state from reply.ReplyData.
		byte[] answer = Client.ReceiverReady(reply.ReplyData);
		Memory<byte> memory = buffer.Slice(0, answer.Length);
		answer.CopyTo(memory);
		return memory;
	}

	/// <inheritdoc/>
	public ReadOnlyMemory<byte> ReadRequest(SpodesClass cid, string ln, byte attributeIndex, Memory<byte> buffer)
	{
		// FindOrCreate resolves the class and logical name to a Gurux object. When none can be
		// produced, an empty array is returned and nothing is written to buffer.
		GXDLMSObject? gxObject = Client.FindOrCreate(cid, ln);
		if (gxObject == null)
		{
			return new byte[] { };
		}
		// Only the first chunk returned by Client.Read is copied and returned.
		byte[][] data = Client.Read(gxObject, attributeIndex);
		data[0].CopyTo(buffer);
		return buffer.Slice(0, data[0].Length);
	}

	/// <inheritdoc/>
	public ReadParamResult ParseReadAnswer(SpodesParamId pid, SpodesReply reply, DataType? targetType = null)
	{
		// FindByLN looks only at objects already in Client.Objects. A parameter that was never
		// requested through FindOrCreate therefore yields IncorrectCid.
		GXDLMSObject? gxObject = Client.Objects.FindByLN(pid.Cid, pid.LN);
		if (gxObject == null)
		{
			return ReadParamResult.Error(pid, ReadParamResultCode.IncorrectCid);
		}
		// The checks run in a fixed order: the object must be known, the transport result must be
		// Ok, and the scaler must already be read. The value is decoded only after all three pass.
		if (reply.Result != SpodesResult.Ok)
		{
			_logger.LogInformation("Ошибка при чтении параметра {0}: {1} - {2}", pid, reply.Result, reply.ErrorMessage);
			return ReadParamResult.Error(pid, reply.Result.ToReadParamResultCode());
		}
		// A register value without its scaler and unit cannot be scaled. The caller is expected to
		// read the scaler attribute named by scalerId first and then parse again.
		if (NeedReadScaler(pid, out SpodesParamId? scalerId) && !gxObject.IsRead(scalerId.Attr))
		{
			return ReadParamResult.Error(pid, ReadParamResultCode.ScalerUnitIsNotReceived);
		}
		// When the attribute type is still unknown, it is taken from the reply. Later reads and
		// writes of the same attribute then encode with that type.
		if (gxObject.GetDataType(pid.Attr) == GXDataType.None)
		{
			//check if value is on new versions or device must be read
			gxObject.SetDataType(pid.Attr, reply.ReplyData.DataType);
		}

		// UpdateValue stores the value in the Gurux object and returns it in the library's own
		// representation.
		object? value = Client.UpdateValue(gxObject, pid.Attr, reply.ReplyData.Value);
		if (_logger.IsEnabled(LogLevel.Debug))
		{
			_logger.LogDebug("Получено значение параметра {Pid}: {Value}", pid, value);
		}
		// InternalValueToValue can return a ReadParamResult instead of a value, which signals a
		// type mismatch and is returned as is.
		value = InternalValueToValue(pid, reply, value, targetType);
		if (value is ReadParamResult errorResult)
		{
			return errorResult;
		}
		return new ReadParamResult(pid, value, ReadParamResultCode.Ok);
	}

	/// <inheritdoc/>
	public List<ReadOnlyMemory<byte>> ReadListRequest(List<SpodesParamId> paramIds, Memory<byte> buffer)
	{
		// ToGXPids maps each parameter to a Gurux object and attribute pair, so that a single
		// Get-with-list request can carry all of them.
		List<KeyValuePair<GXDLMSObject, int>> gxPids = paramIds.ToGXPids(Client);
		byte[][] data = Client.ReadList(gxPids);
		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		foreach (byte[] chunk in data)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public List<ReadParamResult> ParseReadListAnswer(List<SpodesParamId> paramIds,
		SpodesReply reply)
	{
		// The same mapping as in ReadListRequest is rebuilt, so paramIds must be in the same order
		// as when the request was made.
		List<KeyValuePair<GXDLMSObject, int>> gxPids = paramIds.ToGXPids(Client);
		List<object?> sparseValues = new List<object?>(paramIds.Count);
		// A list reply holds one value per parameter. A single non-list value counts as one
		// result.
		if (reply.ReplyData.Value is IEnumerable<object?> e)
		{
			sparseValues.AddRange(e);
		}
		else if (reply.ReplyData.Value != null)
		{
			sparseValues.Add(reply.ReplyData.Value);
		}

		List<object?> values = new List<object?>(gxPids.Count);
		// Values are decoded only when the reply count equals the request count. For example, 3
		// parameters with 2 values leave values empty, so every parameter below ends with
		// IncorrectCid.
		if (sparseValues.Count == gxPids.Count)
		{
			for (int i = 0; i < gxPids.Count; i++)
			{
				// Entries whose error code is not Ok keep their raw value undecoded. The error is
				// reported in the results loop.
				if (reply.ReplyData.Errors != null && reply.ReplyData.Errors[i] != (short)SpodesResult.Ok)
				{
					values.Add(sparseValues[i]);
					continue;
				}

				(GXDLMSObject gxObject, int attr) = gxPids[i];
				// The type of an unknown attribute is inferred from the .NET type of the received
				// value, the same role the reply DataType plays in ParseReadAnswer.
				if (gxObject.GetDataType(attr) == GXDataType.None && sparseValues[i] != null)
				{
					gxObject.SetDataType(attr, GXDLMSConverter.GetDLMSDataType(sparseValues[i]!.GetType()));
				}

				object? value = Client.UpdateValue(gxObject, attr, sparseValues[i]);
				if (_logger.IsEnabled(LogLevel.Debug))
				{
					_logger.LogDebug("Получено значение параметра {Pid}: {Value}",
						new SpodesParamId((SpodesClass)gxObject.ObjectType, gxObject.LogicalName, (byte)attr), value);
				}
				// Structures, and arrays other than profile-generic attribute 2, are re-encoded to
				// DLMS bytes, the same form InternalValueToValue gives for single reads.
				if (value is GXStructure || sparseValues[i] is GXStructure)
				{
					value = GXDLMSConverter.GetBytes(sparseValues[i], GXDataType.Structure);
				}
				else if (value is GXArray && (gxObject.ObjectType != ObjectType.ProfileGeneric || attr != 2))
				{
					// Profile-generic attribute 2 (the row buffer) is excluded, so its rows stay
					// decoded.
					value = GXDLMSConverter.GetBytes(value, GXDataType.Array);
				}
				else if (value is GXDLMSSpecialDay[])
				{
					// Config parameter schedule 0.0.11.0.0.255.0.15
					// Событие выбора дней недели: или все 7 дней и все 16 тарифная схемы как спец. дни или что-то любое иное.
					value = Client.GetValue(gxObject, attr);
				}
				else if (sparseValues[i] is GXArray && (gxObject.ObjectType != ObjectType.ProfileGeneric || attr != 2))
				{
					value = GXDLMSConverter.GetBytes(sparseValues[i], GXDataType.Array);
				}

				values.Add(value);
			}
		}

		// A per-entry error list is used only when it lines up one to one with values; otherwise
		// error codes are ignored.
		List<short>? errors = reply.ReplyData.Errors;
		if (errors != null && errors.Count != values.Count)
		{
			errors = null;
		}
		List<ReadParamResult> results = new List<ReadParamResult>(paramIds.Count);

		// Results follow the order of paramIds. Each parameter is located in gxPids by Find, which
		// also gives its index into values.
		foreach (SpodesParamId paramId in paramIds)
		{
			KeyValuePair<GXDLMSObject, int>? keyValuePair = gxPids.Find(paramId, out int resultIndex);
			// A parameter with no mapping, or with no decoded value (for example after the count
			// mismatch above), gets IncorrectCid.
			if (keyValuePair == null || resultIndex >= values.Count)
			{
				//No result is presented - mark as permanent error
				results.Add(ReadParamResult.Error(paramId, ReadParamResultCode.IncorrectCid));
				continue;
			}

			// A register still missing its scaler is reported as ScalerUnitIsNotReceived even when
			// its value was decoded above.
			if (NeedReadScaler(paramId, out _))
			{
				results.Add(ReadParamResult.Error(paramId, ReadParamResultCode.ScalerUnitIsNotReceived));
				continue;
			}

			// The device's per-entry error code is mapped to a read result code.
			if (errors != null && errors[resultIndex] != (short)SpodesResult.Ok)
			{
				results.Add(ReadParamResult.Error(paramId, ((SpodesResult)errors[resultIndex]).ToReadParamResultCode()));
				continue;
			}

			// Values that pass all checks get the same Spodes conversion as single reads, without
			// a target type.
			object? value = ConvertToSpodesValue(paramId, values[resultIndex], Client.Settings);
			results.Add(new ReadParamResult(paramId, value, ReadParamResultCode.Ok));
		}

		return results;
	}

	/// <inheritdoc/>
	public List<ReadOnlyMemory<byte>> WriteParamRequest(SpodesParamId paramId, object value, Memory<byte> buffer, out WriteParamResultCode errorCode)
	{
		// An unknown object gives UnknownByDriver and no chunks, so nothing needs to be sent.
		GXDLMSObject? gxObject = Client.FindOrCreate(paramId.Cid, paramId.LN);
		if (gxObject == null)
		{
			errorCode = WriteParamResultCode.UnknownByDriver;
			return new List<ReadOnlyMemory<byte>>();
		}

		byte[][] chunks;
		try
		{
			// Conversion happens inside the try. An empty byte array (SpodesException) or a bad
			// number or cast becomes InvalidRequest instead of an exception.
			chunks = Client.Write(gxObject, paramId.Attr, ConvertToDLMSDataType(value));
		}
		catch (Exception ex) when (ex is SpodesException or GXDLMSException or FormatException or InvalidCastException or OverflowException)
		{
			_logger.LogError(ex, "{Name}: Значение параметра {ParamId} не может быть записано", _name, paramId);
			errorCode = WriteParamResultCode.InvalidRequest;
			return new List<ReadOnlyMemory<byte>>();
		}

		// errorCode is Success only after the client has produced frames. The chunks are then
		// copied end to end like every other multi-chunk request.
		errorCode = WriteParamResultCode.Success;
		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		foreach (byte[] chunk in chunks)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public WriteParamResult ParseWriteParamAnswer(SpodesParamId paramId, SpodesReply reply)
	{
		// The write result comes only from ReplyData.Error. A non-zero code is logged and mapped
		// through ToWriteParamResultCode.
		if (reply.ReplyData.Error != (short)SpodesResult.Ok)
		{
			_logger.LogError("Ошибка при записи параметра {ParamId}: {ErrorMessage}", paramId, reply.ErrorMessage);
		}
		return new WriteParamResult(paramId, ((SpodesResult)reply.ReplyData.Error).ToWriteParamResultCode());
	}

	/// <inheritdoc/>
	public List<ReadOnlyMemory<byte>> MethodRequest(SpodesParamId actionId, object? actionArgs, Memory<byte> buffer)
	{
		// An unknown object gives an empty list, which callers can detect before sending.
		GXDLMSObject? gxObject = Client.FindOrCreate(actionId.Cid, actionId.LN);
		if (gxObject == null)
		{
			return new List<ReadOnlyMemory<byte>>();
		}

		// A null argument is passed to Client.Method unchanged; any other argument gets the same
		// conversion as a written value.
		object? value = actionArgs;
		if (value != null)
		{
			value = ConvertToDLMSDataType(value);
		}
		// Conversion and encoding errors in this method are not caught here and reach the caller.
		byte[][] chunks = Client.Method(gxObject, actionId.Attr, value);
		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;

		foreach (byte[] chunk in chunks)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public ActionResultCode ParseMethodAnswer(SpodesParamId actionId, SpodesReply reply)
	{
		// As with writes, the outcome is the error code of the reply mapped to an
		// ActionResultCode.
		if (reply.ReplyData.Error != (short)SpodesResult.Ok)
		{
			_logger.LogError("Ошибка при вызове метода {ActionId}: {ErrorMessage}", actionId, reply.ErrorMessage);
		}
		// The reply error is cast to SpodesResult, so unknown codes are handled by
		// ToActionResultCode.
		return ((SpodesResult)reply.ReplyData.Error).ToActionResultCode();
	}

	/// <inheritdoc/>
	public bool NeedReadScaler(SpodesParamId paramId, [NotNullWhen(true)] out SpodesParamId? scalerParamId)
	{
		// The scaler and unit live on attribute 3 for Register and ExtendedRegister, with
		// attribute 2 as the value. For DemandRegister both attribute 2 and attribute 3 depend on
		// attribute 4.
		if (paramId.Cid == SpodesClass.Register && paramId.Attr == 2)
		{
			// An object missing from Client.Objects counts as not read, so the scaler is asked for
			// in that case too.
			GXDLMSObject? scalerObject = Client.Objects.FindByLN(ObjectType.Register, paramId.LN);
			if (scalerObject == null || !scalerObject.IsRead(3))
			{
				scalerParamId = new SpodesParamId(SpodesClass.Register, paramId.LN, 3);
				return true;
			}
		}
		else if (paramId.Cid == SpodesClass.ExtendedRegister && paramId.Attr == 2)
		{
			GXDLMSObject? scalerObject = Client.Objects.FindByLN(ObjectType.ExtendedRegister, paramId.LN);
			if (scalerObject == null || !scalerObject.IsRead(3))
			{
				scalerParamId = new SpodesParamId(SpodesClass.ExtendedRegister, paramId.LN, 3);
				return true;
			}
		}
		else if (paramId.Cid == SpodesClass.DemandRegister && (paramId.Attr == 2 || paramId.Attr == 3))
		{
			GXDLMSObject? scalerObject = Client.Objects.FindByLN(ObjectType.DemandRegister, paramId.LN);
			if (scalerObject == null || !scalerObject.IsRead(4))
			{
				scalerParamId = new SpodesParamId(SpodesClass.DemandRegister, paramId.LN, 4);
				return true;
			}
		}
		// Any other class or attribute needs no scaler, and scalerParamId is null whenever false
		// is returned.
		scalerParamId = null;
		return false;
	}

	/// <inheritdoc/>
	public bool IsParamDataTypeKnown(SpodesParamId paramId)
	{
		// The type counts as known once a reply or an earlier parse has set it on the object (see
		// ParseReadAnswer).
		GXDLMSObject? gxObject = Client.FindOrCreate(paramId.Cid, paramId.LN);
		if (gxObject == null)
		{
			//Not Supported
			return false;
		}

		return gxObject.GetDataType(paramId.Attr) != GXDataType.None;
	}

	/// <inheritdoc/>
	public bool NeedReadCaptureObjects(SpodesParamId profileId)
	{
		// Returns true only for a profile-generic object whose capture-object list is null or
		// empty. Unknown or non-profile objects return false.
		GXDLMSObject? profileObject = Client.FindOrCreate(profileId.Cid, profileId.LN);
		if (profileObject == null)
		{
			return false;
		}
		GXDLMSProfileGeneric? profileGeneric = profileObject as GXDLMSProfileGeneric;
		return profileGeneric != null &&
			(profileGeneric.CaptureObjects == null || profileGeneric.CaptureObjects.Count == 0);
	}

	/// <inheritdoc/>
	public List<SpodesParamId> GetUnReadScalersForProfileCapturedObjectsList(SpodesParamId profileId)
	{
		// Collects, for each captured column, the scaler attribute that NeedReadScaler still
		// reports as missing, so the caller can read them before the row buffer.
		List<SpodesParamId> unReadScalers = new List<SpodesParamId>();
		// A profile that is not in Client.Objects, or is not a profile generic, yields an empty
		// list.
		if (Client.Objects.FindByLN(profileId.Cid, profileId.LN) is not GXDLMSProfileGeneric profileGeneric)
		{
			return unReadScalers;
		}
		// Columns are visited in capture order, so the returned scaler ids follow the column
		// order.
		foreach (GXKeyValuePair<GXDLMSObject, GXDLMSCaptureObject> paramKeyValue in profileGeneric.CaptureObjects)
		{
			SpodesParamId captureParamId = paramKeyValue.ToSpodesParamId();
			if (NeedReadScaler(captureParamId, out SpodesParamId? scalerId))
			{
				unReadScalers.Add(scalerId);
			}
		}

		return unReadScalers;
	}

	/// <inheritdoc/>
	public List<SpodesParamId> GetCapturedObjects(SpodesParamId profileId)
	{
		if (Client.Objects.FindByLN(profileId.Cid, profileId.LN) is not GXDLMSProfileGeneric profileGeneric)
		{
			return new List<SpodesParamId>();
		}
		// Maps each capture-object pair to a parameter id in the profile's column order.
		return profileGeneric.CaptureObjects.Select(capturedObject => capturedObject.ToSpodesParamId()).ToList();
	}

	/// <inheritdoc/>
	public List<ReadOnlyMemory<byte>> ReadRowByRangeRequest(SpodesParamId profileId,
		SpodesParamId filterColumnId, object from, object to, Memory<byte> buffer)
	{
		// Only profiles already known to the client can be read by range; otherwise an empty list
		// is returned and nothing is sent.
		if (Client.Objects.FindByLN(profileId.Cid, profileId.LN) is not GXDLMSProfileGeneric profileGeneric)
		{
			return new List<ReadOnlyMemory<byte>>();
		}

		byte[][] chunks;
		// Filtering on the column with logical name 0.0.1.0.0.255 needs DateTimeOffset bounds.
		// Only their DateTime parts are passed, so the offsets are dropped.
		if (filterColumnId.LN == "0.0.1.0.0.255")
		{
			if (from is not DateTimeOffset || to is not DateTimeOffset)
			{
				throw new ArgumentException("Недопустимый тип значений параметров from/to (не DateTimeOffset)");
			}
			chunks = Client.ReadRowsByRange(profileGeneric,
				((DateTimeOffset)from).DateTime, ((DateTimeOffset)to).DateTime);
		}
		else
		{
			// Any other filter column takes unsigned integer bounds of one shared type. For
			// example, from = (uint)5 with to = (ushort)9 throws the type-mismatch
			// ArgumentException.
			if (from is not (ushort or uint or ulong))
			{
				throw new ArgumentException($"Неподдерживаемый тип значения параметра {nameof(from)}: {from.GetType()}");
			}
			if (to is not (ushort or uint or ulong))
			{
				throw new ArgumentException($"Неподдерживаемый тип значения параметра {nameof(to)}: {to.GetType()}");
			}
			if (from.GetType() != to.GetType())
			{
				throw new ArgumentException("Тип значения параметра from не совпадает с типом значения параметра to");
			}
			// The bounds are passed as boxed values together with the filter column's class,
			// logical name and attribute.
			chunks = Client.ReadRowsByRange(profileGeneric, from, to,
				filterColumnId.Cid, filterColumnId.LN, filterColumnId.Attr);
		}

		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		foreach (byte[] chunk in chunks)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public List<ReadOnlyMemory<byte>> ReadRowByRangeRequest(SpodesParamId profileId,
		SpodesParamId filterColumnId, object from, object to,
		SpodesParamId filterColumnIdEx, object filterValue, Memory<byte> buffer)
	{
		if (Client.Objects.FindByLN(profileId.Cid, profileId.LN) is not GXDLMSProfileGeneric profileGeneric)
		{
			return new List<ReadOnlyMemory<byte>>();
		}

		// A string filter value is encoded to windows-1251 bytes; any other value must already be
		// a byte array.
		object filterValueBytes = filterValue;
		if (filterValue is string strValue)
		{
			filterValueBytes = Encoding.GetEncoding("windows-1251").GetBytes(strValue);
		}
		if (filterValueBytes is not byte[])
		{
			throw new ArgumentException("Недопустимый тип значения параметр filterValue");
		}
		// This overload supports only the 0.0.1.0.0.255 range column. The extra column
		// filterColumnIdEx is matched against filterValueBytes.
		if (filterColumnId.LN != "0.0.1.0.0.255")
		{
			throw new ArgumentException("Недопустимый тип объекта filterColumnId ");
		}
		if (from is not DateTimeOffset || to is not DateTimeOffset)
		{
			throw new ArgumentException("Недопустимый тип значений параметров from/to (не DateTimeOffset)");
		}
		// Unlike the first overload, the full DateTimeOffset values are passed on here.
		byte[][] chunks = Client.ReadRowsByRangeAndColumn(profileGeneric,
			(DateTimeOffset)from, (DateTimeOffset)to,
			filterColumnIdEx.Cid, filterColumnIdEx.LN, filterColumnIdEx.Attr, filterValueBytes);

		List<ReadOnlyMemory<byte>> result = new List<ReadOnlyMemory<byte>>();
		int blockOffset = 0;
		foreach (byte[] chunk in chunks)
		{
			Memory<byte> memory = buffer.Slice(blockOffset, chunk.Length);
			chunk.CopyTo(memory);
			result.Add(memory);
			blockOffset += chunk.Length;
		}

		return result;
	}

	/// <inheritdoc/>
	public ReadParamResult ParseReadRowsAnswer(SpodesParamId profileId, SpodesReply reply)
	{
		// A failed transport result is returned before the profile is looked up.
		if (reply.Result != SpodesResult.Ok)
		{
			_logger.LogInformation("Ошибка при чтении таблицы {0}: {1} - {2}", profileId, reply.Result, reply.ErrorMessage);
			return ReadParamResult.Error(profileId, reply.Result.ToReadParamResultCode());
		}
		if (Client.Objects.FindByLN(profileId.Cid, profileId.LN) is not GXDLMSProfileGeneric profileGeneric)
		{
			return ReadParamResult.Error(profileId, ReadParamResultCode.IncorrectCid);
		}

		// NewValues is filled by PreprocessReply while the blocks of a long table arrive. When it
		// holds rows, only that chunk is parsed.
		if (reply.NewValues != null && reply.NewValues.Count != 0)
		{
			//Partial reply
			_logger.LogDebug("Парсим частичный ответ");
			// The chunk size is the number of rows expected from this block.
			int requiredRowCount = reply.NewValues.Count;
			object? value = Client.UpdateValue(profileGeneric, profileId.Attr, reply.NewValues);
			_logger.LogInformation("Получено новых записей таблицы: {0}. После сохранения записей в буфере: {1}",
				requiredRowCount, profileGeneric.Buffer.Count);
			// Fewer rows in the profile buffer than the chunk size, for example 40 stored after a
			// 50-row chunk, gives IncompleteAnswer.
			bool warnIncomplete = profileGeneric.Buffer.Count < requiredRowCount;
			if (warnIncomplete)
			{
				_logger.LogError($"Получено меньше записей ({profileGeneric.Buffer.Count}), чем ожидалось ({requiredRowCount})");
			}
			// The profile is reset and NewValues cleared after each chunk, so the next block is
			// counted and parsed from scratch.
			profileGeneric.Reset();
			reply.NewValues.Clear();
			return new ReadParamResult(profileId, value, warnIncomplete ? ReadParamResultCode.IncompleteAnswer : ReadParamResultCode.Ok);
		}

		_logger.LogDebug("Парсим весь ответ");
		//Full reply
		int requiredRowCount_ = 0;
		// With the full reply, the expected row count is used only for logging.
		if (reply.ReplyData.Value is List<object?> rows)
		{
			requiredRowCount_ = rows.Count;
		}
		int oldBufferCount = profileGeneric.Buffer.Count;
		// The buffer counts before and after UpdateValue show in the log how many rows were
		// stored.
		object? value_ = Client.UpdateValue(profileGeneric, profileId.Attr, reply.ReplyData.Value);
		int newBufferCount = profileGeneric.Buffer.Count;
		_logger.LogInformation("Получено записей таблицы: {0}. До сохранения записей в буфере: {1}, после сохранения записей в буфере: {2}",
			requiredRowCount_, oldBufferCount, newBufferCount);
		// The profile is also reset after a full parse, so a later read starts from an empty
		// buffer again.
		profileGeneric.Reset();

		return new ReadParamResult(profileId, value_, ReadParamResultCode.Ok);
	}

	/// <summary>Проверяет, не закончен ли пакет.</summary>
	/// <param name="receivedBytes">Полученные байты.</param>
	/// <param name="reply">Полный ответ.</param>
	/// <returns>true - принятый пакет содержит полный ответ, false - нет.</returns>
	public bool IsFullReply(ReadOnlyMemory<byte> receivedBytes, out ReadOnlyMemory<byte> reply)
	{
		// Checks whether receivedBytes holds one whole HDLC frame, which must start and end with
		// the flag byte 0x7E.
		if (receivedBytes.IsEmpty)
		{
			reply = ReadOnlyMemory<byte>.Empty;
			return false;
		}
		if (receivedBytes.Span[0] == 0x7E)
		{
			// Fewer than 9 bytes are treated as too short even to start checking the frame length.
			if (receivedBytes.Length < 9)
			{
				reply = ReadOnlyMemory<byte>.Empty;
				return false;
			}
			// The declared length must be covered before the trailing flag is trusted. This stops
			// a 0x7E inside the payload from ending the frame early.
			if (!CheckFrameLength(receivedBytes))
			{
				reply = ReadOnlyMemory<byte>.Empty;
				return false;
			}
			if (receivedBytes.Span[receivedBytes.Length - 1] == 0x7E)
			{
				reply = receivedBytes;
				return true;
			}
		}
		// Any data that does not start with 0x7E is never accepted as a full reply.
		reply = ReadOnlyMemory<byte>.Empty;
		return false;
	}

	/// <summary>
	/// Возвращает объект imageTransfer.
	/// </summary>
	internal GXDLMSImageTransfer? GetImageTransferObject() =>
		Client.FindOrCreate(ObjectType.ImageTransfer, "0.0.44.0.0.255") as GXDLMSImageTransfer;

	/// <summary>
	/// Возвращает объект DLMS по классу и логическому имени.
	/// </summary>
	/// <param name="cid">Идентификатор класса.</param>
	/// <param name="ln">Идентификатор объекта.</param>
	internal GXDLMSObject? GetObject(SpodesClass cid, string ln) => Client.FindOrCreate(cid, ln);

	/// <summary>
	/// Формирует писатель образа микропрограммы.
	/// </summary>
	/// <param name="imageContent">Образ микропрограммы.</param>
	/// <param name="imageType">Тип образа микропрограммы.</param>
	/// <returns>Писатель образа микропрограммы.</returns>
	public IImageWriter GetImageWriter(Stream imageContent, int imageType)
	{
		// The writer gets a flag that is true only when the negotiated conformance includes
		// MultipleReferences.
		bool u64 = (Client.NegotiatedConformance & Conformance.MultipleReferences) != 0;
		// LogWrite is handed over so that ImageWriter logs through this instance's logger.
		return new ImageWriter(this, imageContent, imageType, u64, LogWrite);
	}

	/// <inheritdoc/>
	public bool BitStringLengthInBytes
	{
		set
		{
			// This write-only property passes the value straight to the client settings, as the
			// next two properties do.
			Client.Settings.BitStringLengthInBytes = value;
		}
	}

	/// <inheritdoc/>
	public bool InvalidActionService
	{
		set
		{
			Client.Settings.InvalidActionService = value;
		}
	}

	/// <inheritdoc/>
	public uint StartingBlockIndex
	{
		set
		{
			Client.StartingBlockIndex = value;
		}
	}

	/// <inheritdoc/>
	public object? ConvertValue(SpodesParamId paramId, object? value, DataType? targetType = default)
	{
		// Public entry point to the same conversion used after reads, with the current client
		// settings.
		return ConvertToSpodesValue(paramId, value, Client.Settings, targetType);
	}

	/// <inheritdoc/>
	public bool IsSessionOpen() =>
		(Client.ConnectionState & (ConnectionState.Hdlc | ConnectionState.Dlms)) == (ConnectionState.Hdlc | ConnectionState.Dlms);

	/// <summary>
	/// Добавление значения reply.GXDLMSValue. Необходимо для чанков больших таблиц.
	/// </summary>
	/// <param name="data">Результат Spodes ответа.</param>
	/// <remarks>
	/// Данную функцию необходимо вызывать, если вы хотите добавить данные в reply.GXDLMSValue сразу после сбора ответа.
	/// Данные проверяются на то какой command используется для ответа.
	/// Если это GetResponseWithBlock, то данные добавляются. Если GetResponseNormal, то данные только проверяются.
	/// Если на проверке данные не корректны, то data.Value устанавливаем в ошибочное состояние,
	/// для того чтобы вернуть ошибку определения полного ответа.
	/// (торчат хвосты от переделки под пару - клиент-сервер, при обработке ответов, подчисткой таблиц)
	/// </remarks>
	private void PreprocessReply(SpodesReply data)
	{
		// NewValues is cleared for every reply, so rows from an earlier block are never handed out
		// again.
		data.NewValues.Clear();
		//Get rows.
		if (data.ParamId is null || data.ParamId.Cid != SpodesClass.GenericProfile || data.ParamId.Attr != 2)
		{
			return;
		}
		//Parse Profile Generic Rows. If meter sends rows in multiple blocks.
		if (data.ReplyData.Error != 0 || data.ServiceError != 0)
		{
			// Only profile-generic attribute 2 replies are examined, and replies that already
			// carry an error are skipped.
			_logger.LogDebug($"Ошибка в принятых данных (GXReplyData.Error={data.ReplyData.Error}, SpodesReply.ServiceError={data.ServiceError}");
			return;
		}

		// The read position is saved and rewound to 0 for the look-ahead. The finally block puts
		// it back so that later parsing starts where it would have anyway.
		int dataPosition = data.ReplyData.Data.Position;
		data.ReplyData.Data.Position = 0;
		// A total count of 0 marks a new table transfer, so the running row counter starts again.
		if (data.ReplyData.TotalCount == 0)
		{
			//reset received count when total count is zero.
			data.ReceivedCount = 0;
		}

		// Peek is set for the look-ahead and always cleared in finally, including on the early
		// returns below.
		data.ReplyData.Peek = true;
		try
		{
			bool gotData = false;
			// An unciphered GloGetResponse command is skipped without parsing.
			if (data.ReplyData.Command == Command.GloGetResponse)
			{
				//Do nothing. HHT13 will tell that partial response will come after confirmed service error.
				return;
			}

			// For a ciphered get response, only a data block or a final block is parsed, from the
			// saved position. Any other MoreData state returns without parsing.
			if (data.ReplyData.CipheredCommand == Command.GloGetResponse)
			{
				if (data.ReplyData.MoreData == RequestTypes.DataBlock || data.ReplyData.MoreData == RequestTypes.None)
				{
					data.ReplyData.Data.Position = dataPosition;
					data.ReplyData.ReadPosition = data.ReplyData.Data.Position;
					gotData = Client.GetValueFromData(data.ReplyData);
				}
				else
				{
					return;
				}
			}
			else
			{
				// Replies that are not ciphered get responses go through GetPdu with the client
				// settings.
				gotData = Client.GetPdu(Client.Settings, data.ReplyData);
			}

			if (gotData)
			{
				int totalCount = data.ReplyData.TotalCount;
				int count = data.ReplyData.Count;
				// Rows are sliced only when the library has both a total count and a running
				// count.
				if (totalCount != 0 && count != 0)
				{
					if (data.ReplyData.Value is List<object> rows)
					{
						// progress feeds only the debug log. For example, count 150 of totalCount
						// 600 logs 25%.
						double progress = (double)count / (double)totalCount;
						string reason = $"Прочитано элементов {count} из {totalCount}";
						_logger.LogDebug($"{reason}, progress = {progress * 100.0}% (dataPosition = {dataPosition}, readPosition = {data.ReplyData.ReadPosition})");
						// errors is the number of rows received but not yet handed out. With
						// ReceivedCount 100 and count 150, rows 100 to 149 become NewValues and
						// ReceivedCount becomes 150.
						int errors = count - data.ReceivedCount;
						if (errors > 0)
						{
							List<object> chunk = rows.GetRange(data.ReceivedCount, errors);
							data.NewValues = chunk;
							data.ReceivedCount = count;
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("Ошибка в PreprocessReply() GetPdu(): " + ex.Message);
		}
		finally
		{
			// Runs on every path, including exceptions, so Peek and the read position never stay
			// changed.
			data.ReplyData.Peek = false;
			data.ReplyData.Data.Position = dataPosition;
		}

		// A list value with a non-zero total count but no counted rows means nothing was fetched.
		// The value, type, total count and read position are cleared so the reply does not look
		// complete.
		if (data.ReplyData.Value is IEnumerable<object> && data.ReplyData.TotalCount != 0 && data.ReplyData.Count == 0)
		{
			//Count = 0 and some data is in the Value. NO rows was fetched.
			data.ReplyData.TotalCount = 0;
			data.ReplyData.DataType = GXDataType.None;
			data.ReplyData.Value = null;
			data.ReplyData.ReadPosition = 0;
			_logger.LogDebug("Ошибка в PreprocessReply()");
		}
	}

	/// <summary>
	/// Преобразование значения, полученного от протокола Spodes, в значение принимаемое библиотекой.
	/// </summary>
	/// <param name="pid">Параметр ответа.</param>
	/// <param name="reply">Данные ответа.</param>
	/// <param name="value">Значение от протокола Spodes.</param>
	/// <param name="targetType">Тип принимаемого значения библиотекой.</param>
	/// <returns>Результат библиотеки.</returns>
	private object? InternalValueToValue(SpodesParamId pid, SpodesReply reply, object? value, DataType? targetType)
	{
		if (reply.ReplyData.Value is GXStructure || value is GXStructure || value is GXDLMSSpecialDay[])
		{
			//Spodes structure is array and two-dimensional array.
			value = reply.ReplyData.Data.Array();
		}
		else if (value is GXArray && (pid.Cid != SpodesClass.GenericProfile || pid.Attr != 2))
		{
			// Всё кроме буфера профилей упаковывается в ReplyData.Data.
			value = reply.ReplyData.Data.Array();
		}
		else if (reply.ReplyData.Value is GXArray && (pid.Cid != SpodesClass.GenericProfile || pid.Attr != 2))
		{
			// Всё кроме буфера профилей упаковывается в ReplyData.Data.
			value = reply.ReplyData.Data.Array();
		}

		// With a target type, only two conversions apply: OctetString to String, and DateTime. Any
		// other target type leaves the value unchanged.
		if (targetType.HasValue)
		{
			// The cast assumes the value is a byte array whenever the reply type is OctetString.
			if (reply.ReplyData.DataType == GXDataType.OctetString && targetType == DataType.String)
			{
				value = Encoding.GetEncoding("windows-1251").GetString((byte[])value);
			}
			else if (targetType == DataType.DateTime)
			{
				if (value is not GXDateTime)
				{
					// This returns a ReadParamResult as the value, not a converted time. The
					// caller returns it as the read result.
					return ReadParamResult.Error(pid, ReadParamResultCode.IncorrectType);
				}
				// Only GXDateTime values reach this line, so the cast cannot fail.
				value = ((GXDateTime)value).ToSpodesTime();
			}
		}
		else
		{
			// Without a target type the value goes through the general Spodes conversion.
			value = ConvertToSpodesValue(pid, value, Client.Settings);
		}

		return value;
	}

	/// <summary>
	/// Преобразование значений в формат принятый spodes.
	/// </summary>
	/// <param name="pid">Spodes параметр, необходим для определения ожидаемого типа значения (spodes).</param>
	/// <param name="v">Преобразуемое значение.</param>
	/// <param name="settings">Gurux настройки.</param>
	/// <param name="targetType">Тип принимаемого значения (необходим для случая когда business параметр тип string).</param>
	/// <returns>spodes types.</returns>
	private static object? ConvertToSpodesValue(SpodesParamId pid, object? v, GXDLMSSettings settings, DataType? targetType = default)
	{
		// A null value stays null, except for the two tariff parameters read as strings, which
		// become "0".
		if (v == null)
		{
			if (pid.Cid == SpodesClass.Data && (pid.LN == "0.0.128.9.56.7" || pid.LN == "0.0.128.9.56.9") &&
				targetType.HasValue && targetType.Value == DataType.String)
			{
				return "0";
			}
			return v;
		}
		// Enums become bytes through Convert.ToByte, which throws OverflowException for values
		// outside 0–255.
		if (v is Enum)
		{
			//Примечание: при таком раскладе получаем для первых групп тарифов 0, а на остальные получаем -1. (решено, преобразовал вне функции.)
			return Convert.ToByte(v);
		}
		// Gurux enum wrappers give their underlying value.
		if (v is GXEnum gxen)
		{
			return gxen.Value;
		}
		// Daylight-saving begin/end of the clock are transition rules, handled below.
		if (v is GXDateTime gxdt && !(pid.Cid == SpodesClass.Clock && pid.Attr is 5 or 6))
		{
			// Any other date-time becomes a Spodes time; clock attributes 5 and 6 fall through to
			// the transition-rule branch.
			return ((GXDateTime)v).ToSpodesTime();
		}
		if (pid.Cid == SpodesClass.Clock)
		{
			// Clock attribute 2 may arrive as raw bytes. These are decoded as a DLMS date-time
			// using the client's UTC setting before the Spodes conversion.
			if (pid.Attr == 2)
			{
				if (v is byte[])
				{
					// If ChangeType does not yield a GXDateTime, the decoded value is returned
					// unchanged.
					v = GXDLMSClient.ChangeType((byte[])v, GXDataType.DateTime, settings.UseUtc2NormalTime);
					if (v is GXDateTime)
					{
						v = ((GXDateTime)v).ToSpodesTime();
					}
				}
			}
			else if (pid.Attr == 5 || pid.Attr == 6)
			{
				if (v is GXDateTime gxd)
				{
					// A date without the LastDay flag becomes a fixed-date rule. With the flag, it
					// becomes a floating rule in week 5, which .NET reads as the last matching
					// weekday of the month.
					bool isFixed = (gxd.Extra & DateTimeExtraInfo.LastDay) == 0;
					// TransitionTime needs a DateTime with only a time-of-day part, so the time is
					// added to DateTime.MinValue.
					DateTime time = DateTime.MinValue + gxd.Value.DateTime.TimeOfDay;
					// For example, 28 March at 03:00 with LastDay set gives a floating rule for
					// the last such weekday in March at 03:00.
					TimeZoneInfo.TransitionTime tr = isFixed ?
						TimeZoneInfo.TransitionTime.CreateFixedDateRule(time, gxd.Value.Month, gxd.Value.Day) :
						TimeZoneInfo.TransitionTime.CreateFloatingDateRule(time, gxd.Value.Month, 5, gxd.Value.DayOfWeek);
					v = tr;
				}
			}
		}
		else if (pid.Cid == SpodesClass.Data)
		{
			// For the Data class the conversion depends on the logical name; names not listed keep
			// their value unless a string target is requested.
			string? ln = pid.LN;
			switch (ln)
			{
				// These logical names hold text sent as an octet string and are decoded as
				// windows-1251.
				case "0.0.96.1.0.255":
				case "0.0.42.0.0.255":
				case "0.0.96.1.1.255":
				case "0.0.96.1.3.255":
					//ADO: OctetString
					if (v is byte[])
					{
						v = Encoding.GetEncoding("windows-1251").GetString((byte[])v);
					}
					break;
				// Only attribute 2 of this object is turned into a definition string by
				// ObjectDefinitionToString.
				case "0.0.21.0.128.255":
					//Object definition
					if (pid.Attr == 2)
					{
						v = ObjectDefinitionToString(v);
					}
					break;
				// These logical names hold date-times sent as octet strings, decoded the same way
				// as clock attribute 2.
				case "0.0.96.2.1.255":
				case "0.0.96.2.7.255":
				case "0.0.96.50.46.255":
				case "0.0.96.20.16.255":
				case "0.0.96.20.1.255":
				case "0.0.96.2.13.255":
				case "0.0.96.20.6.255":
					//ADO: OctetString
					if (v is byte[])
					{
						v = GXDLMSClient.ChangeType((byte[])v, GXDataType.DateTime, settings.UseUtc2NormalTime);
						if (v is GXDateTime)
						{
							v = ((GXDateTime)v).ToSpodesTime();
						}
					}
					break;
				// For attribute 2, each byte is printed in decimal and joined with dots; for
				// example {1, 2, 3} becomes "1.2.3".
				case "0.0.128.9.56.5":
					if (pid.Attr != 2)
					{
						break;
					}
					if (v is byte[] b)
					{
						v = string.Join(".", b);
					}
					break;
				// Attribute 2 bytes become a hex string through ToHex; any non-byte value becomes
				// "0".
				case "0.0.128.9.56.7":
				case "0.0.128.9.56.9":
					//Текущие и последние установленные тарифы [ushort:N(число тарифов),Struct:N*ushort - значения тарифов]
					if (pid.Attr != 2)
					{
						break;
					}
					if (v is byte[] bv)
					{
						v = bv.AsSpan().ToHex(20, 0x02).Trim();
					}
					else
					{
						v = "0";
					}
					break;
				// Attribute 2 bytes become hex, arrays are re-encoded to DLMS bytes, and anything
				// else becomes "?????".
				case "0.0.194.7.0.1":
				case "0.0.198.2.0.1":
					if (pid.Attr != 2)
					{
						break;
					}
					if (v is byte[] byteBuff)
					{
						v = byteBuff.AsSpan().ToHex(20, 0x02).Trim();
					}
					else if (v is GXArray)
					{
						v = GXDLMSConverter.GetBytes(v, GXDataType.Array);
					}
					else
					{
						v = "?????";
					}
					break;
				default:
					// Other Data objects are decoded to text only when the caller asks for a
					// String.
					if (v is byte[] bytes && targetType.HasValue && targetType.Value == DataType.String)
					{
						v = Encoding.GetEncoding("windows-1251").GetString(bytes);
					}
					break;
			}
		}

		return v;
	}

	/// <summary>
	/// Преобразование значений к типу принятому gurux (возможен результат так же не принятый и обработанный gurux).
	/// </summary>
	/// <param name="value">Преобразуемое значение.</param>
	/// <returns>gurux или not gurux types.</returns>
	private object ConvertToDLMSDataType(object value)
	{
		// Byte arrays, Memory<byte> and ReadOnlyMemory<byte> are treated alike as candidate
		// DLMS-encoded values.
		ReadOnlyMemory<byte>? valueBytes = TryConvertToReadOnlyMemory(value);
		if (valueBytes != null)
		{
			// An empty byte value is rejected with SpodesException; WriteParamRequest turns this
			// into InvalidRequest.
			if (valueBytes.Value.IsEmpty)
			{
				throw new SpodesException("Пустой массив не является допустимым значением");
			}
		}

		// When the first byte equals the DataType code for Array, Structure or OctetString, the
		// bytes are taken as an encoded DLMS value and decoded into Gurux objects.
		if (valueBytes != null && !valueBytes.Value.IsEmpty &&
			((DataType)valueBytes.Value.Span[0] == DataType.Array ||
			(DataType)valueBytes.Value.Span[0] == DataType.Structure ||
			(DataType)valueBytes.Value.Span[0] == DataType.OctetString))
		{
			GXByteBuffer bb = new GXByteBuffer((ushort)valueBytes.Value.Length);
			bb.Set(valueBytes.Value.Span);
			try
			{
				// If decoding fails, the error is logged and the original bytes are passed on
				// unchanged.
				value = GXDLMSClient.GetValue(bb);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Ошибка при преобразовании значения: ");
			}
		}
		else if (value is string strValue)
		{
			// Strings are sent as windows-1251 bytes.
			value = Encoding.GetEncoding("windows-1251").GetBytes(strValue);
		}
		else if (value is DateTimeOffset dto)
		{
			// DateTimeOffset is wrapped in GXDateTime so the client encodes it as a DLMS
			// date-time.
			value = new GXDateTime(dto);
		}

		return value;
	}

	/// <summary>
	/// Пробует преобразовать значение в ReadOnlyMemory{T}.
	/// </summary>
	/// <param name="value">Преобразуемое значение.</param>
	/// <returns>NULL - преобразовать не удалось, NOT NULL - результат.</returns>
	private static ReadOnlyMemory<byte>? TryConvertToReadOnlyMemory(object value)
	{
		// Only three byte-buffer types are recognised; any other value, including a string, gives
		// null.
		if (value is byte[] arr)
		{
			return new ReadOnlyMemory<byte>(arr);
		}
		if (value is Memory<byte> mem)
		{
			return mem;
		}
		if (value is ReadOnlyMemory<byte> roMem)
		{
			return roMem;
		}
		return null;
	}

	/// <summary>Проверяет нужно ли парсить определение объектов по короткой формуле.</summary>
	/// <param name="pid">Параметр.</param>
	/// <returns>true - нужно парсить по короткой формуле, false - нет.</returns>
	private static bool IsObjectDefinitionShortFormat(SpodesParamId pid)
	{
		// Holds only for attribute 2 of the Data object with logical name 0.0.21.0.128.255, the
		// same case ConvertToSpodesValue formats.
		return pid.Cid == SpodesClass.Data && pid.LN == "0.0.21.0.128.255" && pid.Attr == 2;
	}

	/// <summary>
	/// Конвертирует элемент массива "определение объектов".
	/// </summary>
	/// <param name="value">Элемент массива "определение объектов".</param>
	/// <returns>Текстовый набор определений.</returns>
	private static string ObjectDefinitionToString(object value)
	{
		// Only a 10-byte element is formatted; any other input gives an empty string. Byte 9 is
		// not used.
		if (value is byte[] arr && arr.Length == 10)
		{
			// The class id is big-endian in bytes 0–1, the logical name is in bytes 2–7 and the
			// attribute is in byte 8.
			int cid = (arr[0] << 8) + arr[1];
			byte att = arr[8];
			// For example, {0, 3, 1, 0, 1, 8, 0, 255, 2, 0} gives "CID=3;LN=1.0.1.8.0.255;Att=2".
			string ln = $"{arr[2]}.{arr[3]}.{arr[4]}.{arr[5]}.{arr[6]}.{arr[7]}";
			return $"CID={cid};LN={ln};Att={att}";
		}
		return "";
	}

	/// <summary>
	/// Запись логов.
	/// </summary>
	/// <param name="level">Уровень лога..</param>
	/// <param name="message">Сообщение.</param>
	private void LogWrite(LogLevel level, string message)
	{
		// Maps the level onto the matching logger call, skipping the message when that level is
		// disabled.
		switch (level)
		{
			case LogLevel.Debug:
				if (_logger.IsEnabled(LogLevel.Debug))
				{
					_logger.LogDebug(message);
				}
				break;
			case LogLevel.Trace:
				if (_logger.IsEnabled(LogLevel.Trace))
				{
					_logger.LogTrace(message);
				}
				break;
			case LogLevel.Information:
				if (_logger.IsEnabled(LogLevel.Information))
				{
					_logger.LogInformation(message);
				}
				break;
			case LogLevel.Warning:
				if (_logger.IsEnabled(LogLevel.Warning))
				{
					_logger.LogWarning(message);
				}
				break;
			case LogLevel.Error:
				if (_logger.IsEnabled(LogLevel.Error))
				{
					_logger.LogError(message);
				}
				break;
			// Critical and None are not forwarded, so those messages are dropped.
			default:
				break;
		}
	}
}
