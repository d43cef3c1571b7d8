using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Readers
{
    /// <summary>
    ///     Контекст чтения пространства.
    /// </summary>
    /// <typeparam name="O">Тип объектов.</typeparam>
    /// <typeparam name="P">Тип свойств объектов.</typeparam>
    /// <typeparam name="L">Тип связей между объектами.</typeparam>
    public class ReadContext<O, P, L> : ContextBase<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        /// <summary>
        ///     Конструктор контекста чтения.
        /// </summary>
        /// <param name="storage">Хранилище данных пространства.</param>
        /// <param name="objectCreator">Делегат создания объекта х на основе данных ObjectInfo</param>
        /// <param name="propertyCreator">Делегат создания свойства на основе данных ObjectProperty</param>
        /// <param name="linkCreator">Делегат создания связи на основе данных ObjectLink</param>
        /// <param name="dictionary">Справочник.</param>
        public ReadContext(ISpaceStorage storage, Delegates<O, P, L>.ObjectCreator objectCreator,
            Delegates<O, P, L>.PropertyCreator propertyCreator, Delegates<O, P, L>.LinkCreator linkCreator, ISpaceDictionary dictionary)
            : base(objectCreator, propertyCreator, linkCreator, dictionary)
        {
            // Storage is required, but the delegates and dictionary are validated (or not) by the
            // base constructor.
            Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        /// <summary>
        ///     Хранилище данных пространства.
        /// </summary>
        public ISpaceStorage Storage { get; }

        /// <summary>
        ///     Флаг автоматической очистки "мусора" в процессе загруки.
        /// </summary>
        public bool AutoCleanGarbage { get; set; }
    }
}
