using System;
using System.Collections.Generic;

namespace Valnevia.Measures;

/// <summary>
/// Интерфейс хранилища метеринга 2-й версии
/// </summary>
public interface IMeteringStorage2
{
    /// <summary>
    /// Synchronous read using the version 3 request.
    /// </summary>
    IEnumerable<Metering2> GetMeterings(MeteringsRequest3 request);

    /// <summary>
    /// Starts an asynchronous read; results arrive through NewGetMeteringPacket.
    /// </summary>
    StartGetResult StartGet3(MeteringsRequest3 requestParams);

    /// <summary>
    /// Same as StartGet3 but for the older request parameters.
    /// </summary>
    StartGetResult StartGet(MeteringRequestParams2 requestParams);

    /// <summary>
    /// Stops a request started by one of the Start methods, identified by its id.
    /// </summary>
    void CancelRequest(int requestId);

    /// <summary>
    /// Генерирует событие AvailableChannelsDetected.
    /// Это событие возникает каждый раз, когда получен пакет метеринга.
    /// Полученные каналы с метерингом с запрошенным составом агрегации и их параметры (допустимый набор агрегаций и оные по умолчанию)
    /// В качестве значения параметра EventArgs.Parameter передается ссылка на объект AvailableChannelsDetectedArgs
    /// </summary>
    /// <param name="objects">Перечень объектов, для которых следует получить перечень каналов с измерениями</param>
    /// <returns>Ссылка на запрос</returns>
    int StartGetAvailableChannels(IEnumerable<ObjectAggregation> objects);

    /// <summary>
    /// Возникает при получении пакета метеринга
    /// </summary>
    event EventHandler<NewGetMeteringPacketArgs> NewGetMeteringPacket;


    /// <summary>
    /// Raised with the channels found for a StartGetAvailableChannels request.
    /// </summary>
    event EventHandler<AvailableChannelsDetectedArgs> AvailableChannelsDetected;
}
