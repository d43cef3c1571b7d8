using System;

namespace Valnevia.Commands
{
    /// <summary>
    /// Представляет команду для работы с полями нетипизированных данных.
    /// </summary>
    public class CimCommandHandle
    {
        /// <summary>
        /// Создает новый экземпляр <see cref="CimCommandHandle"/>
        /// </summary>
        /// <param name="ownerId">ID объекта, владельца данных.</param>
        /// <param name="commandType">Тип команды.</param>
        public CimCommandHandle(Guid ownerId, CommandType commandType)
        {
            // Both values are kept as given with no check, so an empty owner id or
            // CommandType.None is allowed here.
            OwnerId = ownerId;
            CommandType = commandType;
        }

        /// <summary>
        /// Возвращает ID объекта, владельца данных.
        /// </summary>
        public Guid OwnerId { get; }

        /// <summary>
        /// Возвращает тип команды.
        /// </summary>
        public CommandType CommandType { get; }
    }
}
