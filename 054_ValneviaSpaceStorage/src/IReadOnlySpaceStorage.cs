using System;
using System.Collections.Generic;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage
{
    public interface IReadOnlySpaceStorage
    {
        IEnumerable<ObjectInfo> RootObjects(); // Получение корневых объектов адресного пространства.
        /// <summary>
        /// Returns links whose "From" object is the given id.
        /// </summary>
        IEnumerable<LinkObjectInfo> GetLinks(int fromObjectId); // Получение всех "To" связей по идентификатору объекта "From".

        /// <summary>
        /// Получить все связи.
        /// </summary>
        /// <returns>Набор всех связей.</returns>
        IEnumerable<LinkObjectFullInfo> GetAllLinks();

        /// <summary>
        /// Получить все связи объектов с указанными идентификаторами с фильтрацией по типу связи.
        /// </summary>
        /// <param name="fromObjectIds">Идентификаторы объектов источников для связей.</param>
        /// <param name="relations">Фильтр типов связей для возврата.</param>
        /// <returns>Информация о связях.</returns>
        IEnumerable<LinkObjectFullInfo> GetLinks(IEnumerable<int> fromObjectIds, IEnumerable<Relation> relations = null);

        IEnumerable<LinkObjectInfo> GetLinksTo(int toObjectId); // Получение всех "From" связей по идентификатору объекта "To".

        /// <summary>
        /// Получение связей по указанной цели.
        /// </summary>
        /// <param name="toObjectIds">Идентификаторы объектов цели для связей.</param>
        /// <param name="relations">Фильтр типов связей для возврата.</param>
        /// <returns>Довольно полная информация о всех найденных связях.</returns>
        IEnumerable<LinkObjectFullInfo> GetLinksTo(IEnumerable<int> toObjectIds, IEnumerable<Relation> relations = null);
        
        /// <summary>
        /// Получить информацию по связям, идентификаторы которых указаны.
        /// </summary>
        /// <param name="linksIds">Идентификаторы связей, для которых нужно вернуть данные.</param>
        /// <returns>Найденные связями с информацией о них и связанных объектах.</returns>
        IEnumerable<LinkObjectFullInfo> GetLinksByLinksIds(IEnumerable<int> linksIds);

        /// <summary>
        /// Total number of objects stored.
        /// </summary>
        long GetObjectsCount();

		IEnumerable<ObjectInfo> GetObjects(IEnumerable<int> ids); // Получение дополнительной информации по объектам.
        IReadOnlyList<ObjectInfo> GetAllObjects();
        IReadOnlyList<ObjectInfo> GetObjects(IEnumerable<Guid> globalIds);

	    /// <summary>
	    /// Unlike GetObjectsByTypes, returns only objects that have not been deactivated.
	    /// </summary>
	    IEnumerable<ObjectInfo> GetAliveObjectsByTypes(IEnumerable<int> ids);
		IEnumerable<ObjectInfo> GetObjectsByTypes(IEnumerable<int> ids); // Получение дополнительной информации по объектам.

        IEnumerable<ObjectProperty> GetProperties(int objectId); // Получение всех свойств объекта
        IReadOnlyList<ObjectProperty> GetAllProperties();
        IReadOnlyList<ObjectProperty> GetProperties(IEnumerable<int> objectIds); // Получение всех свойств нескольких объектов
        IEnumerable<PropertyHistory> GetObjectPropertiesHistory(int objectId); // Получение истории изменения свойств объекта
        IEnumerable<PropertyHistory> GetPropertiesHistory(IEnumerable<int> propIds); // Получение истории изменения свойств, заданных массивом id
        IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds);
        /// <summary>
        /// When getHistory is true, history values are returned as well.
        /// </summary>
        IEnumerable<PropertyBase> GetPropertiesValues(IEnumerable<int> propsIds, bool getHistory);

        /// <summary>
        /// Timings are measured per thread, so the values reflect only the calling thread.
        /// </summary>
        TimeSpan ThreadLocalInProcessingTime { get; }
        TimeSpan ThreadLocalInSqlTime { get; }
    }
}
