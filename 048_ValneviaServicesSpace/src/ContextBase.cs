using System;
using System.Threading;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
    /// <summary>
    /// Хранит информацию о контексте параллельного доступа к адресному пространству
    /// Позволяет сохранять состояние потока, чтобы это состояние могло быть получено из другого потока
    /// </summary>
    public abstract class ContextBase<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        protected ContextBase(Delegates<O, P, L>.ObjectCreator objectCreator
            , Delegates<O, P, L>.PropertyCreator propertyCreator
            , Delegates<O, P, L>.LinkCreator linkCreator
            , ISpaceDictionary dictionary)
        {
            // All creators and the dictionary are required, and a missing one throws at
            // construction.
            CreateObject = objectCreator ?? throw new ArgumentNullException(nameof(objectCreator));
            CreateProperty = propertyCreator ?? throw new ArgumentNullException(nameof(propertyCreator));
            CreateLink = linkCreator ?? throw new ArgumentNullException(nameof(linkCreator));
            Dictionary = dictionary ?? throw new ArgumentNullException(nameof(dictionary));

            // Each thread gets its own Statistics instance, created on its first access. Counters
            // can therefore be updated without locking.
            _statistics = new ThreadLocal<Statistics>(() => new Statistics());
        }

        public Delegates<O, P, L>.ObjectCreator CreateObject { get; }

        public Delegates<O, P, L>.PropertyCreator CreateProperty { get; }

        public Delegates<O, P, L>.LinkCreator CreateLink { get; }

        public ISpaceDictionary Dictionary { get; }

        /// <summary>
        /// Возвращает статистику параллельного доступа к адресному пространству для потока вызова метода
        /// </summary>
        public Statistics ThreadLocalStatistics => _statistics.Value;

        /// <summary>
        /// ThreadLocal holds one value per thread.
        /// </summary>
        private readonly ThreadLocal<Statistics> _statistics;
    }
}
