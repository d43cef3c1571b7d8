using System;

namespace Valnevia.Space
{
    public class DeleteLinkHistoryArg
    {
        /// <summary>
        /// История ссылки для удаления
        /// </summary>
        public ISpaceLink Link { get; }

        /// <summary>
        /// Начало удаляемой истории
        /// </summary>
        public DateTimeOffset HistoryBegin { get; }

        /// <summary>
        /// The history record to delete is picked by the link and its begin time.
        /// </summary>
        public DeleteLinkHistoryArg(ISpaceLink link, DateTimeOffset historyBegin)
        {
            Link = link;
            HistoryBegin = historyBegin;
        }
    }
}
