using System;
using System.Collections.Generic;
using System.IO;

namespace Valnevia.Hawk.Protocols.Spodes
{
	/// <summary>
	/// Используется для записи ПО прибора
	/// </summary>
	public interface IImageWriter
	{
		/// <summary>
		/// Сформировать (пере-)запрос пакета образа
		/// </summary>
		/// <param name="buffer">Буфер для формирования ответа</param>
		/// <param name="requestName">Обобщенное имя запроса (по возможности)</param>
		/// <exception cref="InvalidOperationException">Если вызовов, метода <see cref="ParseReply"/> на прошлой сессии,
		/// когда переданной в него ответ содержал ошибку</exception>
		/// <remarks><b>ОБЯЗАТЕЛЬНО</b> первый вызов метода <see cref="GetRequest"/>, после объекта класса-реализующего
		/// интерфейс, необходимо вызвать метод <see cref="ParseReply"/> для инициализации внутренних параметров,
		/// требуемых для дальнейшей работы метода <see cref="GetRequest"/>, в случае, если ответ
		/// пуст (т.е. равен <see cref="Valnevia.Hawk.Abstractions.BufferProvider.EmptyBuffer"/>), то метод <see cref="GetRequest"/>
		/// метод вернёт компсный список запросов загружаемого образа с начального блока. Если же ответ, является ответом
		/// с указанием, что все данные переданы, то метод <see cref="GetRequest"/> метод вернёт компсный список
		/// запросов выключения данного образа с целью его активации. </remarks>
		/// <returns>Список запросов к прибору</returns>
        List<ReadOnlyMemory<byte>> GetRequest(Memory<byte> buffer, out string requestName);

		/// <summary>
		/// Обработать ответ от прибора
		/// </summary>
		/// <param name="reply">Ранее сформированный ответ</param>
		/// <param name="progress">Процесс перезаписи</param>
		/// <returns>Результат перезаписи</returns>
		ImageWriteResult ParseReply(SpodesReply reply, IProgress progress);
	}

	/// <summary>
	/// Интерфейс протокола Spodes
	/// </summary>
	public interface ISpodesProtocol : IProtocol
	{
		/// <summary>
		/// Включить / отключить указание длинны BitString в байтах вместо битов.
		/// По умолчанию выкл.
		/// </summary>
		bool BitStringLengthInBytes { set; }

		/// <summary>
		/// Флаг установки режима InvalidActionService, при включении которого результаты чтения и и записи всегда успешны вне зависимости от указанных правил доступа 
		/// В этом режиме возможно чтение, и поэтому скалера, описания полей записей профилей.
		/// По умолчанию выкл.
		/// </summary>
		bool InvalidActionService { set; }

		/// <summary>
		/// This is write-only like the other settings here, so the protocol cannot report the value
		/// it holds. A caller that changes it must keep its own copy. Being uint, it cannot be
		/// given a negative value.
		/// </summary>
		uint StartingBlockIndex { set; }

		/// <summary>
		/// Проверяет целостность фрейма
		/// </summary>
		/// <param name="buffer">Прочитанный с прибора фрейм</param>
		bool CheckFrameLength(ReadOnlyMemory<byte> buffer);

		/// <summary>
		/// Создать запрос согласования канала связи
		/// </summary>
		ReadOnlyMemory<byte> SNRMRequest(Memory<byte> buffer);

		/// <summary>
		/// Проверить ответ согласования канала связи
		/// </summary>
		SpodesResult ParseSNRMAnswer(SpodesReply reply);

		/// <summary>
		/// Создает AARQ запрос 
		/// </summary>
        List<ReadOnlyMemory<byte>> AARQRequest(Memory<byte> buffer);

		/// <summary>
		/// Парсит AARE
		/// </summary>
		AAREResult ParseAAREResponse(SpodesReply reply);

		/// <summary>
		/// Сформировать запрос инициирования пользовательского уровня (User Level).
		/// </summary>
        List<ReadOnlyMemory<byte>> ApplicationAssociationRequest(Memory<byte> buffer);

		/// <summary>
		/// Обработать ответ от прибора
		/// </summary>
		SpodesResult ParseApplicationAssociationAnswer(SpodesReply reply);

		/// <summary>
		/// Выдать запрос закрытия соединения
		/// </summary>
		ReadOnlyMemory<byte> DisconnectRequest(Memory<byte> buffer);

		/// <summary>
		/// Выдать запрос чтения CID LN ATTR
		/// </summary>
		ReadOnlyMemory<byte> ReadRequest(SpodesClass cid, string ln, byte attributeIndex, Memory<byte> buffer);

		/// <summary>
		/// Прочитать значение параметра из ответа
		/// </summary>
		ReadParamResult ParseReadAnswer(SpodesParamId pid, SpodesReply reply, DataType? targetType = null);

		/// <summary>
		/// Составить запрос на чтение списка тегов
		/// </summary>
		/// <param name="paramIds"></param>
		/// <param name="buffer"></param>
		/// <returns></returns>
		List<ReadOnlyMemory<byte>> ReadListRequest(List<SpodesParamId> paramIds, Memory<byte> buffer);

		/// <summary>
		/// Прочитать ответ сообщения Spodes в список значений
		/// </summary>
		/// <param name="paramIds"></param>
		/// <param name="reply"></param>
		List<ReadParamResult> ParseReadListAnswer(List<SpodesParamId> paramIds, SpodesReply reply);

		/// <summary>
		/// Создать List запрос профиля, размер буфера не ограничен
		/// Может потребоваться декодирование scaler, для этого можно обратится к <see cref="NeedReadScaler(SpodesParamId, out SpodesParamId)"/>
		/// Может потребоваться чтение полей в записи меняющих тип данных по отношению к типу данных профиля, 
		/// для этого можно обратится к <see cref="GetUnReadScalersForProfileCapturedObjectsList(SpodesParamId)"/>
		/// </summary>
		/// <param name="profileId">Профиль</param>
		/// <param name="filterColumnId">Фильтрующий столбец</param>
		/// <param name="from">filterColumnId >= from</param>
		/// <param name="to">filterColumnId &lt;= to</param>
		/// <returns></returns>
		List<ReadOnlyMemory<byte>> ReadRowByRangeRequest(SpodesParamId profileId, SpodesParamId filterColumnId, object from, object to, Memory<byte> buffer);

		/// <summary>
		/// Создать List запрос профиля, размер буфера не ограничен
		/// Может потребоваться декодирование scaler, для этого можно обратится к <see cref="NeedReadScaler(SpodesParamId, out SpodesParamId)"/>
		/// Может потребоваться чтение полей в записи меняющих тип данных по отношению к типу данных профиля, 
		/// для этого можно обратится к <see cref="GetUnReadScalersForProfileCapturedObjectsList(SpodesParamId)"/>
		/// </summary>
		/// <param name="profileId">Профиль</param>
		/// <param name="filterColumnId">Фильтрующий столбец</param>
		/// <param name="from">filterColumnId >= from</param>
		/// <param name="to">filterColumnId &lt;= to</param>
		/// <param name="filterColumnIdEx">Дополнительный фильтрующий столбец</param>
		/// <param name="filterValue">Дополнительный фильтр (на равенство)</param>
		/// <returns></returns>
		List<ReadOnlyMemory<byte>> ReadRowByRangeRequest(SpodesParamId profileId, SpodesParamId filterColumnId, object from, object to, SpodesParamId filterColumnIdEx, object filterValue, Memory<byte> buffer);

		/// <summary>
		/// Парсинг ответа после запроса 
		/// <see cref="ReadRowByRangeRequest(SpodesParamId, SpodesParamId, object, object, SpodesParamId, object, Memory{byte})"/>
		/// </summary>
		/// <param name="profileId"></param>
		/// <param name="reply"></param>
		ReadParamResult ParseReadRowsAnswer(SpodesParamId profileId, SpodesReply reply);

		/// <summary>
		/// Создать запрос на запись значения параметра
		/// </summary>
		/// <param name="paramId">Код параметра</param>
		/// <param name="value">Значение параметра</param>
		/// <param name="errorCode">Код ошибки, если значение равно WriteParamResultCode.CodeByAttribute, то код ошибки выведет <see cref="ParseWriteParamAnswer "/></param>
		/// <returns>Байты запроса</returns>
		List<ReadOnlyMemory<byte>> WriteParamRequest(SpodesParamId paramId, object value, Memory<byte> buffer, out WriteParamResultCode errorCode);

		/// <summary>
		/// Парсинг ответа со значением параметра, который был записан
		/// </summary>
		WriteParamResult ParseWriteParamAnswer(SpodesParamId paramId, SpodesReply reply);

		/// <summary>
		/// Создать запрос для выполнения указанного действия у прибора
		/// </summary>
        List<ReadOnlyMemory<byte>> MethodRequest(SpodesParamId actionId, object actionArgs, Memory<byte> buffer);

		/// <summary>
		/// Прочитать кода результата выполнения указанного действия из ответа
		/// </summary>
		ActionResultCode ParseMethodAnswer(SpodesParamId actionId, SpodesReply reply);

		/// <summary>
		/// Получить механизм для перезаписи ПО
		/// </summary>
		/// <param name="imageContent">Файл перезаписи</param>
		/// <param name="imageType">Тип образа ПО</param>
		/// <returns>Интерфейс механизма перезаписи</returns>
		/// <exception cref="InvalidOperationException">Если файл перезаписи, не равен нулю по длинне или длинна превышает int.MaxValue</exception>
		/// <exception cref="ArgumentException">Если imageType не является необходимым для протокола</exception>
		IImageWriter GetImageWriter(Stream imageContent, int imageType);

		/// <summary>
		/// Разобрать полученный от прибора пояснительный пакет ответа
		/// </summary>
		void CollectReply(ReadOnlySpan<byte> frame, SpodesReply reply);

		/// <summary>
		/// Формирует пустой запрос, который отсылается перед AARQ
		/// </summary>
		/// <returns>Байты запроса</returns>
		ReadOnlyMemory<byte> ReceiverReady(Memory<byte> buffer, SpodesReply reply);

		/// <summary>
		/// Нужно ли декодировать значение, как scaler (одно по длинне или юнит-маска и согласный касте scaler)
		/// </summary>
		/// <param name="paramId">Код параметра</param>
		/// <param name="scalerParamId">Код параметра в котором находится масштабирующий коэффициент</param>
		/// <returns>True требуется декодирование</returns>
		bool NeedReadScaler(SpodesParamId paramId, out SpodesParamId scalerParamId);

		/// <summary>
		/// Проверить наличие типа данных параметра
		/// </summary>
		/// <param name="paramId">Проверяемый параметр</param>
		/// <returns>True, если тип данных имеется в таблице, т.е. был известен при прошивке</returns>
		bool IsParamDataTypeKnown(SpodesParamId paramId);

		/// <summary>
		/// Нужно ли получить список параметров в записи профиля прежде чем считывать записи
		/// </summary>
		/// <param name="profileId">Код параметра</param>
		/// <returns>True записи имеют фиксированный формат (по типу данных в Spodes таблице для ListElements)</returns>
		bool NeedReadCaptureObjects(SpodesParamId profileId);

		/// <summary>
		/// Получить масштабированные параметры необходимые для декодирования параметра
		/// </summary>
		/// <param name="profileId">Код профиля</param>
		/// <returns>Необходимые параметры из таблицы записей профиля типа <see cref="SpodesParamId"/></returns>
		List<SpodesParamId> GetUnReadScalersForProfileCapturedObjectsList(SpodesParamId profileId);

		/// <summary>
		/// Получить параметры записей профиля
		/// </summary>
		/// <param name="profileId"></param>
		/// <returns>Список параметров в записи профиля</returns>
		List<SpodesParamId> GetCapturedObjects(SpodesParamId profileId);

		/// <summary>
		/// Преобразовать значение предназначения для отпраки на контроллер с учетом типа параметра.
		/// Для типа string и числовых данных определяется кодировка запроса.
		/// </summary>
		/// <param name="paramId">Код параметра</param>
		/// <param name="value">Значение для преобразования</param>
		/// <param name="targetType">Явное указание типа данных. Обычно требуется при записи в профили</param>
		/// <returns>Преобразованное значение</returns>
		object ConvertValue(SpodesParamId paramId, object value, DataType? targetType = null);

		/// <summary>
		/// Проверяет, есть ли открытая сессия
		/// </summary>
		bool IsSessionOpen();
	}

	/// <summary>
	/// Результат запроса передачи образа
	/// </summary>
	public enum ImageWriteResult
	{
		/// <summary>
		/// NeedGetRequest tells the caller to call GetRequest and send the returned list. The
		/// writer decides whether that list carries image blocks or, once the device reports all
		/// data transferred, the requests that close and activate the image. ParseReply must run
		/// once before the first GetRequest. Passing an empty reply there makes GetRequest start
		/// from the first block. As the zero value, this is also what an unassigned
		/// ImageWriteResult reads as, so a loop that tests for it keeps going.
		/// </summary>
		NeedGetRequest = 0,
		/// <summary>
		/// The transfer cannot continue. After ParseReply has seen an error reply, GetRequest is
		/// declared to throw InvalidOperationException, so the caller must leave the loop here and
		/// not request again.
		/// </summary>
		Error = 1,
		/// <summary>
		/// Only this value means the work is complete. NeedGetRequest is not completion even after
		/// every block has been sent, because activation requests can still follow.
		/// </summary>
		Success = 2,
		Proccessing = NeedGetRequest,
		Done = Success,
	}
}
