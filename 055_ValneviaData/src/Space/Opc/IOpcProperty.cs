// АДРЕСНОЕ ПРОСТРАНСТВО СИСТЕМЫ MIRSCADA
// ИНТЕРФЕЙС СВОЙСТВА ОБЪЕКТА: ЯДРО ДЛЯ ВНЕШНИХ СИСТЕМ

using Valnevia.Data.Space;
using System;


namespace Valnevia.Data.Space.Opc
{
    /// <summary>
    /// ИНТЕРФЕЙС СВОЙСТВА ОБЪЕКТА
    /// </summary>
    public interface IOpcProperty
    {
        /// <summary>
        /// Свойство ID - уникальный идентификатор объекта.
        /// </summary>
        /// <remarks>
        /// Постоянное значение, справочное.
        /// </remarks>
        int ID { get;}

        /// <summary>
        /// Описатель свойства
        /// </summary>
        IOpcPropertyDefinition Definition { get; }

        /// <summary>
        /// Объект, к которому относится данное свойство. По объекту мы всегда можем
        /// получить его набор свойств, если это необходимо. Таким образом, можно сделать
        /// процедуру обработки, отвечающую на изменение любого свойства любого объекта. 
        /// 
        /// Также, это позволяет создавать цельные внутренние иерархии объектов, с
        ///AddressSpace / OPC - вершиной. Свойства - оконечные элементы иерархии.
        /// </summary>
        IOpcObject Owner { get;}

        /// <summary>
        /// Качество данных в свойстве
        /// </summary>
        Quality Quality { get;}

        /// <summary>
        /// Свойство Timestamp, временной маркер данных
        /// </summary>
        DateTime Timestamp { get; set;}

        /// <summary>
        /// Сезонность
        /// </summary>
        SeasonType Season { get; set;}

        /// <summary>
        /// Свойство Value, значение, хранимое в свойстве объекта
        /// </summary>
        object Value { get; set;}

        /// <summary>
        /// Свойство Updated, является ли значение "все еще живым", обновляемым 
        /// процедурой обработки данных РС, либо нет
        /// </summary>
        bool Updated { get; set;}

        /// <summary>
        /// Свойство Tag, возможность добавить объекту пользовательские данные (например, в песочнице привязка к текстовому полю)
        /// </summary>
        object Tag { get; set;}

        /// <summary>
        /// Устанавливает значение, качество и временной маркер свойства, одновременно, 
        /// одним вызовом. 
        /// </summary>
        /// <remarks>
        /// Также залипывает на свойстве обновленность в true.
        /// </remarks>
        /// <param name="sender">Объект-отправитель события</param>
        /// <param name="value">Значение свойства</param>
        /// <param name="timestamp">Временной маркер</param>
        /// <param name="quality">Качество свойства</param>
        /// <param name="save">Нужно ли сохранить свойство в базе данных</param>
        void Set(object sender, object value, DateTime timestamp, Quality quality, bool save, bool notify);

        /// <summary>
        /// Устанавливает значение, качество и временной маркер свойства, одновременно, одним вызовом
        /// </summary>
        void Set(object sender, object value, DateTime timestamp, SeasonType season, Quality quality, bool updated, bool save, bool notify);

        /// <summary>
        /// Устанавливает внутренний интерфейс для свойства
        /// </summary>
        void SetInternals(IAddressSpaceInternals internals);

        /// <summary>
        /// Событие вызывается при изменении хотя бы одного из свойств объекта.
        /// Оно выше по иерархии, чем события изменения значения свойства (value) и
        /// качества свойства (quality); таким образом, значения обоих этих свойств могут
        /// быть получены также из аргументов события Changed. 
        /// </summary>
        event EventHandler<OpcPropertyChangedEventArgs> Changed;
    }
}
