/*
 * Describes an edit to one history entry of a link, located by that entry's current begin time.
 * The nullable fields carry the new values. Each static factory fills only the field or fields its
 * name refers to and leaves the rest null, while the public constructor lets any combination be
 * set.
 */
using System;

namespace Valnevia.Space
{
    public class EditLinkHistoryArg
    {
        /// <summary>
        /// Both new times stay null; only NewCoef is set.
        /// </summary>
        public static EditLinkHistoryArg ChangeCoef(ISpaceLink link, DateTimeOffset historyBegin, double newCoef)
            => new EditLinkHistoryArg(link, historyBegin, null, null, newCoef);

        public static EditLinkHistoryArg ChangeTimeEnd(ISpaceLink link, DateTimeOffset historyBegin,
            DateTimeOffset newHistoryEnd)
            => new EditLinkHistoryArg(link, historyBegin, null, newHistoryEnd, null);

        /// <summary>
        /// Either new time may be passed as null, so a call can set begin only, end only, or both.
        /// </summary>
        public static EditLinkHistoryArg ChangeTimes(ISpaceLink link, DateTimeOffset historyBegin,
            DateTimeOffset? newHistoryBegin, DateTimeOffset? newHistoryEnd)
            => new EditLinkHistoryArg(link, historyBegin, newHistoryBegin, newHistoryEnd, null);

        public EditLinkHistoryArg(ISpaceLink link, DateTimeOffset historyBegin, DateTimeOffset? newHistoryBegin,
            DateTimeOffset? newHistoryEnd, double? newCoef)
        {
            Link = link;
            HistoryBegin = historyBegin;
            // The assignments follow a different order from the parameters, but each value goes to
            // its matching property.
            NewHistoryEnd = newHistoryEnd;
            NewHistoryBegin = newHistoryBegin;
            NewCoef = newCoef;
        }

        /// <summary>
        /// Объект для которого необходимо изменить историю
        /// </summary>
        public ISpaceLink Link { get; }

        /// <summary>
        /// Начало меняемой истории
        /// </summary>
        public DateTimeOffset HistoryBegin { get; }

        /// <summary>
        /// Установить начало истории 
        /// </summary>
        public DateTimeOffset? NewHistoryBegin { get; }

        /// <summary>
        /// Установить окончание истории 
        /// </summary>
        public DateTimeOffset? NewHistoryEnd { get; }

        /// <summary>
        /// Установить коэфицициент связи
        /// </summary>
        public double? NewCoef { get; }
    }
}
