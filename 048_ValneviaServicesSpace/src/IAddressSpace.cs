using System;
using System.Collections.Generic;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space;

/// <summary>
/// Адресное пространство с возможностью изменений.
/// </summary>
/// <typeparam name="O">Объект во адресном пространстве</typeparam>
/// <typeparam name="P">Свойство во адресном пространстве</typeparam>
/// <typeparam name="L">Связь во адресном пространстве</typeparam>
public interface IAddressSpace<O, P, L> : IReadOnlyAddressSpace<O, P, L>, IAddressSpaceEvents<O, P, L>, IAddressSpaceNotify<O, P, L>
    where O : class, IObject
    where P : class, IReadOnlyProperty
    where L : class, ILink
{
    /// <summary>
    /// Обновляет свойство.
    /// </summary>
    /// <param name="source">Источник обновления, используется в событии <see cref="IAddressSpaceEvents{О,П,Л}" />, когда выполняется изменения свойства.</param>
    /// <param name="property">Свойство, изменения над которым необходимо сделать.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    /// <param name="newQuality">Новое качество свойства.</param>
    /// <param name="newTimestamp">Новое метка времени.</param>
    void UpdateProperty(object source, P property, object? newValue, Quality newQuality, DateTimeOffset newTimestamp);

    /// <summary>
    /// Обновляет список свойств.
    /// <para>
    /// Поддерживается пакетное обновление.
    /// </para>
    /// </summary>
    /// <param name="source">Источник обновления, используется в событии <see cref="IAddressSpaceEvents{О,П,Л}" />, когда выполняется изменения свойствa.</param>
    /// <param name="updates">Свойства, которые необходимо обновить.</param>
    void UpdateProperties(object source, params (P Property, object Value, Quality Quality, DateTimeOffset Time)[] updates);

    /// <summary>
    /// применяет изменения для имён обекта
    /// </summary>
    void Rename(object source, params (O, string newName)[] updates );
    /// <summary>
    /// Добавляет объект
    /// </summary>
    /// <param name="where">Владелец нового объекта</param>
    /// <param name="what">Определение нового объекта</param>
    /// <returns>Новый объект</returns>
    O AddObject(O where, IObjectDefinition what);

    /// <summary>
    /// Добавляет объекты без настроек.
    /// <para>
    /// Множественное добавление не поддерживается. (То есть происходит несколько обращений к базе. Аналог метода AddObject)
    /// </para>
    /// </summary>
    /// <param name="where">Владелец новых объектов</param>
    /// <param name="what">Определения новых объектов</param>
    /// <returns>Новые объекты с заполнением <see cref="IObject.Id" />.</returns>
    IReadOnlyList<O> AddObjects(O where, IEnumerable<IObjectDefinition> what);

    /// <summary>
    /// Добавляет объекты со свойствами.
    /// <para>
    /// Множественное добавление не поддерживается. (Аналог метода AddObject)
    /// </para>
    /// </summary>
    /// <param name="where">Владелец новых объектов</param>
    /// <param name="what">Определения новых объектов с настройкой свойств</param>
    /// <returns>Новые объекты с заполнением <see cref="IObject.Id" />.</returns>
    IReadOnlyList<O> AddObjects(O where, params (IObjectDefinition Definition, string Name, PropertyArgs[] PropertyArgs)[] what);

    /// <summary>
    /// Добавляет объекты со свойствами, скоэффициэнтом и временными рамками
    /// </summary>
    /// <param name="where">Владелец новых объектов</param>
    /// <param name="what">Определения новых объектов с настройкой свойств</param>
    /// <returns>Новые объекты с заполнением <see cref="IObject.Id" />.</returns>
    IReadOnlyList<O> AddObjects(O where, params (IObjectDefinition Definition, string Name, PropertyArgs[] PropertyArgs, double Coef, TimeInterval Interval)[] what);

    /// <summary>
    /// Bulk variant taking complete argument sets per object.
    /// </summary>
    IReadOnlyList<O> AddObjects(params AddSpaceObjectsArgs<O>[] what);

    /// <summary>
    /// Добавление свойств. 
    /// <para>
    /// Множественное добавление поддерживается.
    /// </para>
    /// </summary>
    /// <param name="what">Владелец + описание добавляемых свойств</param>
    /// <returns>Новые свойства с заполнением <see cref="IReadOnlyProperty.Id" />.</returns>
    IReadOnlyList<P> AddProperties(params (O space, PropertyArgs[] props)[] what);

    /// <summary>
    /// Добавление исторических значений к свойствам двигателя
    /// </summary>
    void AddToHistory(params PropertyHistoryItem<P>[] updates);

    /// <summary>
    /// Обновление исторических значений свойств
    /// </summary>
    /// <param name="updates">Обновляемые исторические значения</param>
    void UpdateHistory(params PropertyHistoryItemUpdate<P>[] updates);

    /// <summary>
    /// Удаляет объекты.
    /// <para>Множественное удаление не поддерживается. (Аналог метода clear)</para>
    /// </summary>
    /// <param name="what">Объекты, которые нужно удалить.</param>
    void Delete(params O[] what);

    /// <summary>
    /// Удаление со значения до последнего сделанного, "<see cref="Quality.Missed"/>"
    /// </summary>
    /// <returns>Сколько значений удаленно</returns>
    int Delete (params PropertyHistoryItemId<P>[] what);


    /// <summary>
    /// Удаляет связи
    /// <para>
    /// Аналог метода clear.
    /// Множественное удаление связей не поддерживается.
    /// </para>
    /// </summary>
    /// <param name="what">Связи для удаления</param>
    void Delete(params L[] what);

    /// <summary>
    /// Деактивирует объекты.
    /// </summary>
    /// <param name="what">Объекты, которые нужно деактивировать.</param>
    void Deactivate(params (O Object, DateTimeOffset Time)[] what);

    /// <summary>
    /// Деактивировать связи
    /// <para>
    /// Множественное деактивирование связей не поддерживается.
    /// </para>
    /// </summary>
    /// <param name="what">Связи для деактивации</param>
    void Deactivate(params (L Link, DateTimeOffset Time)[] what);

    /// <summary>
    /// Добавляет связь
    /// <para>
    /// Множественное добавление связей поддерживается.
    /// </para>
    /// </summary>
    /// <param name="updates">Связи, которые нужно добавит</param>
    void Add(params (L Link, DateTimeOffset TimeUpdated, DateTimeOffset TimeInstalled, double Coef)[] updates);

    /// <summary>
    /// Обновляет связи
    /// <para>
    /// Множественное обновление связей не поддерживается. 
    /// </para>
    /// </summary>
    /// <param name="updates">Связи, которые нужно обновить</param>
    void Change(params (L Link, DateTimeOffset TimeUpdated, double? Coef, DateTimeOffset? TimeInstalled, DateTimeOffset? TimeUninstalled)[] updates);

    /// <summary>
    /// Удаляет интервал связи.
    /// </summary>
    /// <param name="times">Связи, которые нужно удалить</param>
    void Delete(params (L Link, DateTimeOffset TimeUpdated)[] times);

    /// <summary>
    /// Связывает объекты.
    /// </summary>
    /// <param name="updates">Родитель, потомок, коэффициент и интервал действия связи</param>
    /// <returns>Созданные связи</returns>
    IReadOnlyList<L> Link(params (O Source, O Target, double Coef, DateTimeOffset Installed, DateTimeOffset TimeUpdated)[] updates);
}
