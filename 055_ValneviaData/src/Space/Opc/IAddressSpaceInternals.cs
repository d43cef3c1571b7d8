// АДРЕСНОЕ ПРОСТРАНСТВО СИСТЕМЫ MIRSCADA
// ВНУТРЕННИЙ НЕОБЩЕДОСТУПНЫЙ ИНТЕРФЕЙС 


namespace Valnevia.Data.Space.Opc
{
    /// <summary>
    /// ВНУТРЕННИЙ НЕОБЩЕДОСТУПНЫЙ ИНТЕРФЕЙС 
    /// </summary>
    public interface IAddressSpaceInternals
    {
        /// <summary>
        /// Вызывает сохранение свойства в таблице значений в БД.
        /// </summary>
        void SaveChanges(IOpcProperty property);

        /// <summary>
        /// Вызывает сохранение объекта в таблицах объектов и свойств в БД.
        /// </summary>
        void SaveChanges(IOpcObject @object);
    }
}
