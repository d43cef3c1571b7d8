using System;
using System.Collections.Generic;

namespace Valnevia.Measures;

/// <summary>
/// Интерфейс хранилища метеринга 1-й версии
/// </summary>
public interface IMeteringStorage
{
    /// <summary>
    /// Возвращает коды допустимых типов метеринга у каждого из элементов коллекции номеров элементов
    /// </summary>
    IEnumerable<ObjectMeteringTypes> GetObjectsMeteringTypes(IEnumerable<int> objectIds);

    /// <summary>
    /// Возвращает метеринг для указанного списка объектов
    /// </summary>
    IEnumerable<Metering> GetMeterings(MeteringRequestParams req);

    /// <summary>
    /// Takes the version 3 request type alongside the older request parameters.
    /// </summary>
    IEnumerable<Metering> GetMeterings3(MeteringsRequest3 req);

    /// <summary>
    /// Возвращает метеринг. Сырой, без учета ProcessingSettings
    /// </summary>
    IEnumerable<Metering> GetRawMeterings(MeteringRequestParams request);

    /// <summary>
    /// Загружает метеринг в хранилище.
    /// </summary>
    /// <param name="meterings">Метеринг</param>
    /// <returns>Признак успеха записи</returns>
    bool PutMeterings(IEnumerable<Metering> meterings);

    /// <summary>
    /// Synchronous counterpart of PutMeterings; both return a success flag.
    /// </summary>
    bool PutMeteringsSync(IEnumerable<Metering> meterings);

    /// <summary>
    /// Makes meterings visible through the cache and subscribers without writing them to the
    /// database.
    /// </summary>
    void PutIntoCacheWithoutDb(IEnumerable<Metering> meterings);

    /// <summary>
    /// Удаление метеринга из БД
    /// </summary>
    /// <param name="meterings">удаляемые объекты</param>
    /// <returns>кол-во удаленных объектов</returns>
    int RemoveMeterings(IEnumerable<Metering> meterings);

    /// <summary>
    /// Filter-based removal capped by maxCount; returns a long count.
    /// </summary>
    long RemoveMeterings(MeteringsFilters filters, long maxCount);

    #region Working with holes

    /// <summary>
    /// Возвращает перечень дыр метеринга
    /// </summary>
    /// <param name="request">Границы анализа дыр и текущие отмеченные дыры, если заданы</param>
    /// <returns>Перечень дыр. Если в загруженном метеринге в запрашиваемом интервале дыр нет,
    /// вернет пустой перечень. Если требуется отметить существующие дыры, которых нет в БД,
    /// обновит требуемый список соттветствующим образом.</returns>
    IEnumerable<MeteringHole> GetMeteringHoles(MeteringHolesRequestParams request);

    #endregion working with holes

    #region Служебные метеды

    /// <summary>
    /// Subscribes a handler to new readings for the listed channels only.
    /// </summary>
    void SubscribeToLastMeterings(EventHandler<MeteringsAddedArgs> subscriber,
        IEnumerable<IdentityChannelDescription> channelDescriptions);

    /// <summary>
    /// Reads the cached latest values for the listed channels.
    /// </summary>
    IEnumerable<Metering> GetFromCache(IEnumerable<IdentityChannelDescription> channelDescriptions);

    /// <summary>
    /// Removes the handler for the listed channels only.
    /// </summary>
    void UnsubscribeFromLastMeterings(EventHandler<MeteringsAddedArgs> subscriber,
        IEnumerable<IdentityChannelDescription> channelDescriptions);

    /// <summary>
    /// Removes the handler from every channel it was subscribed to.
    /// </summary>
    void UnsubscribeFromLastMeterings(EventHandler<MeteringsAddedArgs> subscriber);

    /// <summary>
    /// Событие, возникающее при добавлении измерений в хранилище
    /// </summary>
    event EventHandler<MeteringsAddedArgs> MeteringsAdded;

    #endregion Служебные методы
}
