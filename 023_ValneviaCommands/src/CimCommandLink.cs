using System;

namespace Valnevia.Commands
{
    /// <summary>
    /// Представляет ссылку на команду, типа List, для работы с полями нетипизированных данных.
    /// </summary>
    public class CimCommandLink : CimCommandLinkHandle
    {
        /// <summary>
        /// Создает новый экземпляр <see cref="CimCommandLink"/>
        /// </summary>
        /// <param name="ownerId">ID объекта, владельца данных.</param>
        /// <param name="commandType">Тип команды.</param>
        /// <param name="sourceId">ID источника данных для заполнения.</param>
        /// <param name="linkId">ID линконванной команды.</param>
        public CimCommandLink(Guid ownerId, CommandType commandType, Guid sourceId, int linkId) :
            base(ownerId, commandType, sourceId)
        {
            // The link id is kept as given; no range check is made, so zero or negative values
            // pass.
            LinkId = linkId;
        }

        /// <summary>
        /// Возвращает ID линконванной команды.
        /// </summary>
        public int LinkId { get; }
    }
}
