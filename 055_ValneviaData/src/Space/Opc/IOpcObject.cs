// АДРЕСНОЕ ПРОСТРАНСТВО СИСТЕМЫ MIRSCADA
// ИНТЕРФЕЙС ОБЪЕКТА: ЯДРО ДЛЯ ВНЕШНИХ СИСТЕМ


using Valnevia.Data.Space;
using System;
using System.Collections.Generic;


namespace Valnevia.Data.Space.Opc
{
    #region Интерфейс IOpcObject
    /// <summary>
    /// Внутренний интерфейс объекта OPC.
    /// 
    /// Структура OPC-объектов: см. описание OpcPath.
    /// Типы объектов задаются интерфейсом описателя объекта.    
    /// 
    /// </summary>
    public interface IOpcObject
    {
        #region Свойства
        /// <summary>
        /// Значение ID объекта
        /// </summary>
        int ID { get;}

        /// <summary>
        /// Свойство RealID.
        /// </summary>
        /// <remarks>
        /// Осуществляет переадресацию (раскрутку) ссылки, если она есть
        /// </remarks>
        int RealID { get;}

        /// <summary>
        /// Значение свойства Number объекта
        /// </summary>
        int Number { get; set;}

        /// <summary>
        /// Значение свойства Name объекта
        /// </summary>
        string Name { get; set;}

        /// <summary>
        /// Полное имя объекта
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Значение свойства Description объекта
        /// </summary>
        string Description { get; set;}

        /// <summary>
        /// Пользовательские данные
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// Свойство Updated. При установке свойств объекта автоматически взводится. Не сохраняется.
        /// </summary>
        bool Updated { get; set; }

        /// <summary>
        /// Свойства объекта
        /// </summary>
        IReadOnlyList<IOpcProperty> Properties { get; }

        /// <summary>
        /// Описатель объекта
        /// </summary>
        IOpcObjectDefinition Definition { get;}

        /// <summary>
        /// Значение свойства Parent - "владелец" объекта, 
        /// родительский объект в иерархической структуре
        /// </summary>
        IOpcObject Parent { get;}

        /// <summary>
        /// Коллекция дочерних объектов
        /// </summary>
        IReadOnlyList<IOpcObject> Children { get;}

        /// <summary>
        /// Используется в песочнице.
        /// Привязывает объекты-источники.
        /// </summary>
        object SandboxObject { get; set;}

        /// <summary>
        /// Пользовательские данные объекта.
        /// В песочнице, например, в тэг помещаем соответсвующий песочнице объект.
        /// </summary>
        object Tag { get; set; }
        #endregion

        #region Методы
        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        void Clear();

        /// <summary>
        /// Добавление дочернего объекта. Свойство Parent добается автоматически.
        /// </summary>
        /// <param name="child">Дочерний объект</param>
        void AddChild(IOpcObject child);

        /// <summary>
        /// Добавление свойства.
        /// </summary>
        /// <param name="property">Объект свойства</param>
        void AddProperty(IOpcProperty property);

        /// <summary>
        /// Возвращает свойство по ID.
        /// </summary>
        /// <param name="PropID">ID свойства</param>
        IOpcProperty PropertyByID(int PropID);

        /// <summary>
        /// Является ли объект дочерним по отношению к указанному. 
        /// Проверяется значение свойства Parent целиком вверх по иерахии.
        /// </summary>
        bool IsChildFor(IOpcObject obj);

        /// <summary>
        /// Устанавливает внутренний интерфейс для объекта и всей его иерархии объектов
        /// </summary>
        void SetInternals(IAddressSpaceInternals internals);
        #endregion

        #region События
        /// <summary>
        /// Событие вызывается при изменении имени объекта
        /// </summary>
        event EventHandler<OpcObjectNameChangedEventArgs> NameChanged;

        /// <summary>
        /// Событие вызывается при изменении описания объекта
        /// </summary>
        event EventHandler<OpcObjectDescriptionChangedEventArgs> DescriptionChanged;
        #endregion
    }
    #endregion
}
