using System;

namespace Valnevia.Commands
{
    /// <summary>
    /// Представляет команду для работы с полями нетипизированных данных (CIM).
    /// </summary>
    public class CimCommand : CimCommandHandle
    {
        /// <summary>
        /// Создает новый экземпляр <see cref="CimCommand"/>
        /// </summary>
        /// <param name="ownerId">ID объекта, владельца данных.</param>
        /// <param name="commandType">Тип команды.</param>
        /// <param name="id">ID данных команды.</param>
        /// <param name="name">Название команды.</param>
        public CimCommand(Guid ownerId, CommandType commandType, Guid id, string name) : 
            base(ownerId, commandType)
        {
            Id = id;
            // The name is required; a null name throws at construction, while the id is kept as
            // given, even if empty.
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        /// <summary>
        /// Возвращает ID данных команды.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Возвращает название команды.
        /// </summary>
        public string Name { get; }
    }
}
