using System;
using System.Collections.Generic;

namespace Valnevia.Measures
{
    /// <summary>
    /// Фильтры запроса учета
    /// </summary>
    public class MeteringsFilters
    {
        public MeteringsFilters(IReadOnlyList<IdentityChannelDescriptionMask> channels = null, DateTime? timeBegin = null, DateTime? timeEnd = null)
        {
            // A null channel list becomes an empty array, so Channels is never null. Null times
            // mean that side of the interval is not bounded.
            Channels = channels ?? Array.Empty<IdentityChannelDescriptionMask>();
            TimeBegin = timeBegin;
            TimeEnd = timeEnd;
        }

        /// <summary>
        /// Список масок [id каналов учета, маска кода канала] с которыми работаем.
        /// </summary>
        public IReadOnlyList<IdentityChannelDescriptionMask> Channels { get; }

        /// <summary>
        /// Начало интервала фильтрации данных учётов
        /// </summary>
        public DateTime? TimeBegin { get; }

        /// <summary>
        /// Конец интервала фильтрации данных учётов
        /// </summary>
        public DateTime? TimeEnd { get; }
    }

}
