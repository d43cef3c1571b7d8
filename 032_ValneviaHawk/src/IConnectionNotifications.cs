namespace Valnevia.Hawk;

using System.Threading.Tasks;

/// <summary>
/// Нотификации о результатах работы IConnection'а
/// </summary>
public interface IConnectionNotifications
{
    /// <summary>
    /// Данные переданы канал связи
    /// </summary>
    /// <param name="id">Идентификатор процедуры передачи</param>
    /// <param name="tryNumber">Номер попытки передачи</param>
    /// <param name="requestName">Имя переданных данных</param>
    /// <param name="data">Блок данных</param>
    /// <param name="timestamp">Время завершения отправки</param>
    ValueTask SentAsync(long id, int tryNumber, string requestName, ReadOnlyMemory<byte> data, DateTimeOffset timestamp);


    /// <summary>
    /// Данные приняты из канала связи
    /// </summary>
    /// <param name="id">Идентификатор процедуры приёма</param>
    /// <param name="partNumber">Номер получаемого фрагмента</param>
    /// <param name="requestName">Имя ожидаемых данных</param>
    /// <param name="data">Блок данных</param>
    /// <param name="timestamp">Время приёма данных</param>
    ValueTask ReceivedAsync(long id, int partNumber, string requestName, ReadOnlyMemory<byte> data, DateTimeOffset timestamp);


    /// <summary>
    /// За выделенное для операции время не был получен обратный ответ от контроллера
    /// </summary>
    /// <param name="id">Идентификатор процедуры ввода-вывода</param>
    /// <param name="tryNumber">Номер попытки</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="timestamp">Время окончания ожидания ответа</param>
    ValueTask NotAnsweredAsync(long id, int tryNumber, string requestName, DateTimeOffset timestamp);


    /// <summary>
    /// При выполнении процедур (отправка, ожидание) было перехвачено исключение
    /// </summary>
    /// <param name="id">Идентификатор процедуры ввода-вывода</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="exception">Обработанное исключение</param>
    ValueTask ExceptionCaughtAsync(long id, string requestName, Exception exception);


    /// <summary>
    /// Устранимая ошибка, требуются (например) переоткрытие сессии, переключение девайсов на линии, поворт модема, перезапуск TS Service для избавления от ошибки.<br/>
    /// Сессия, работа девайса, конкретная операция не продолжается.
    /// </summary>
    /// <param name="id">Идентификатор процедуры ввода-вывода</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="exception">Обработанное исключение</param>
    ValueTask ConnectionErrorAsync(long id, string requestName, Exception exception);


    /// <summary>
    /// Операция была отменена внешним механизмом (cancestion)
    /// </summary>
    /// <param name="id">Идентификатор процедуры ввода-вывода</param>
    /// <param name="requestName">Имя запроса</param>
    /// <param name="timestamp">Время завершения работы</param>
    ValueTask CanceledAsync(long id, string requestName, DateTimeOffset timestamp);
}
