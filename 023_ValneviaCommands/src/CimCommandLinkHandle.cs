using System;

namespace Valnevia.Commands
{
    /// <summary>
    /// Представляет ссылку на команду, типа List, для работы с полями нетипизированных данных.
    /// </summary>
    public class CimCommandLinkHandle : CimCommandHandle
    {
        /// <summary>
        /// Создает новый экземпляр <see cref="CimCommandLinkHandle"/>
        /// </summary>
        /// <param name="ownerId">ID объекта, владельца данных.</param>
        /// <param name="commandType">Тип команды.</param>
        /// <param name="sourceId">ID источника данных для заполнения.</param>
        public CimCommandLinkHandle(Guid ownerId, CommandType commandType, Guid sourceId) :
            base(ownerId, commandType)
        {
            // An empty source id is allowed and marks the link as empty through IsNull.
            SourceId = sourceId;
        }

        /// <summary>
        /// Возвращает ID источника данных для заполнения.
        /// </summary>
        public Guid SourceId { get; }

        /// <summary>
        /// Возвращает <see langword="true"/> если ссылка пустая.
        /// </summary>
        public bool IsNull => SourceId == Guid.Empty;
    }
}
