using System;
using System.Collections.Generic;

namespace Valnevia.Space.Storage
{
    public interface ISpaceStorage : IReadOnlySpaceStorage
    {
        // Методы для работы с базой данных.
        void CreateAddressSpace();
        /// <summary>
        /// Removes all data in the address space.
        /// </summary>
        void Clear();

        /// <summary>
        /// Добавление объектов в БД
        /// </summary>
        void AddObjects(IEnumerable<AddObjectArgs> objects);

        void AddProperties(IEnumerable<AddPropertyArgs> properties); // Добавление свойств объектам.
        void AddHistoryProperty(IEnumerable<PropertyHistory> updates); // Обновление свойств объектов.

        // Удаляем по иду объекта иду свойства время значения которое
        int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what);
        // Создает связи на основании уже созданных связей для конкретных объектов
        // Т.е. при создании связей в адресном пространстве, дополнительно еше нужно создать эти же связи для объектов занесенных в адресное пространство
        // Это методы создания связей для каждого объекта, т.к. адресное пространство это общая база для всех объектов,
        // Поэтому объект не знает кто и какие у него связи (Расчитана только связь ПРОТИВ ПОЛЯ Связь АДРЕСНОГО ПРОСТРАНСТВА -> ОБЪЕКТ
        void LinkObjects(IEnumerable<LinkObjectAddArgs> links);
        void LinkObjects(IEnumerable<LinkObjectFullAddArgs> links);

        // Удямение периодов действия связи
        int RemoveLinkTimes(params LinkObjectTimeArgs[] links);
        // Удаление связей по достижении максимума периодов действия какой-либо связи путем установки отметки об удалении в связанных объектах 
        void UninstallLinks(IEnumerable<LinkObjectRemoveArgs> links);
        // Окончательное удаление связей по достижении максимума периодов действия какой-либо связи
        void RemoveLinksForever(IEnumerable<int> links);
        void UpdateLinksHistory(IEnumerable<LinkObjectUpdateArgs> links);
        // Удаление объекта из пространство
        void DeactivateObjects(IEnumerable<RemoveObjectArgs> ids);
        void UpdateObjects(IEnumerable<UpdateObjectArgs> objects);
        void UpdateProperties(IEnumerable<UpdatePropertyArgs> properties);
        void UpdatePropertiesHistory(IEnumerable<UpdatePropertyHistoryArgs> updates);
        // Удаляет свойства объектов фактически их удаляет с таблиц БД
        void RemoveProperties(IEnumerable<int> ids);
        // Удаляет объекты с таблиц БД
        void RemoveObjectsForever(IEnumerable<int> ids);
    }

    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public struct UpdateObjectResult
    {
        [System.Runtime.Serialization.DataMember]
        public int ObjectId;
        [System.Runtime.Serialization.DataMember]
        public int Result;
    }


    /// <summary>
    /// These numeric values go into UpdateObjectResult.Result, so existing numbers must not change.
    /// </summary>
    public enum UpdateResult
    {
        Success = 0,
        ObjectNotFound = 1,
        PropertyNotFound = 2,
        Fail = 3,
        InvalidValue = 4,
        ValueOutOfRange = 5,
        ValueTooLong = 6,
        ValueTooShort = 7,
        WriteProtected = 8
    }
}
