using System;
using System.Collections.Generic;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Display;

namespace Valnevia.Swift.Model.Core
{
    /// <summary>
    /// Immutable bundle of everything loaded. Channels may be a lazy sequence, so enumerating it
    /// again repeats the load work.
    /// </summary>
    public class LoadResult
    {
        /// <summary>
        /// Инициализировать экземпляр класса LoadResult.
        /// </summary>
        /// <param name="channels">Загруженные каналы связи.</param>
        /// <param name="tariffs">Загруженные тарифные расписания.</param>
        /// <exception cref="ArgumentNullException">Аргумент channels или аргумент tariffs или аргумент displayConfigs или аргумент yearSchedules равен null.</exception>
        internal LoadResult(IEnumerable<Channel> channels, IEnumerable<TariffCalendar> tariffs, IEnumerable<ConfigsDisplay> displayConfigs, IEnumerable<ScheduleObject> yearSchedules)
        {
            Channels = channels ?? throw new ArgumentNullException(nameof(channels));
            Tariffs = tariffs ?? throw new ArgumentNullException(nameof(tariffs));
            DisplayConfigs = displayConfigs ?? throw new ArgumentNullException(nameof(displayConfigs));
            YearSchedules = yearSchedules ?? throw new ArgumentNullException(nameof(yearSchedules));
        }

        /// <summary>
        /// Загруженные каналы связи.
        /// </summary>
        public IEnumerable<Channel> Channels { get; }
        /// <summary>
        /// Загруженные тарифные расписания.
        /// </summary>
        public IEnumerable<TariffCalendar> Tariffs { get; }
        /// <summary>
        /// Display configurations and yearly schedules are never null, though they may be empty.
        /// </summary>
        public IEnumerable<ConfigsDisplay> DisplayConfigs { get; }
        public IEnumerable<ScheduleObject> YearSchedules { get; }
    }
}
