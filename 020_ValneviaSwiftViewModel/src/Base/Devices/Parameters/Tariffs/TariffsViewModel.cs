/*
 * Builds a tariff group of seven aggregated parameters: day, week and season profile bytes for the
 * active and passive tariffs, plus the passive tariff's activation date. Two calendar view models
 * are then constructed with this group. The calendars are not created through the base factory, so
 * they are not in Parameters. They are cleaned up explicitly here before the base cleans the
 * parameters.
 */
using System;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Tariffs
{
    /// <summary>
    /// The device's active and passive tariff calendars: the day, week and season profiles, each
    /// set shown as the stored calendar it matches.
    /// </summary>
    public class TariffsViewModel : ParametersGroupViewModel
    {
        internal TariffsViewModel(Valnevia.Swift.Model.Objects.Devices.Tariffs.Tariffs tariffs, CommandsViewModel commands, MainViewModel mainvm)
            : base(commands, mainvm)
        {
            Name = Resources.TariffCalendars;
            // The raw profiles are created before the calendar views that wrap them.
            ActiveDayProfile = CreateAggregatedTypedParameter(tariffs.ActiveTariff.DayProfile);
            ActiveWeekProfile = CreateAggregatedTypedParameter(tariffs.ActiveTariff.WeekProfile);
            ActiveSeasonProfile = CreateAggregatedTypedParameter(tariffs.ActiveTariff.SeasonProfile);
            PassiveDayProfile = CreateAggregatedTypedParameter(tariffs.PassiveTariff.DayProfile);
            PassiveWeekProfile = CreateAggregatedTypedParameter(tariffs.PassiveTariff.WeekProfile);
            PassiveSeasonProfile = CreateAggregatedTypedParameter(tariffs.PassiveTariff.SeasonProfile);
            // Only the passive tariff carries an activation date.
            DateActivatePassiveTariff = CreateAggregatedTypedParameter(tariffs.PassiveTariff.DateActivatePassiveTariff);

            // Built last, so every profile property is already assigned when this group is passed
            // in.
            ActiveTariffCalendar = new ActiveTariffCalendarViewModel(this, mainvm);
            PassiveTariffCalendar = new PassiveTariffCalendarViewModel(this, mainvm);
        }

        public AggregatedTypedParameterViewModel<byte[]> ActiveDayProfile { get; }
        public AggregatedTypedParameterViewModel<byte[]> ActiveWeekProfile { get; }
        public AggregatedTypedParameterViewModel<byte[]> ActiveSeasonProfile { get; }
        public AggregatedTypedParameterViewModel<byte[]> PassiveDayProfile { get; }
        public AggregatedTypedParameterViewModel<byte[]> PassiveWeekProfile { get; }
        public AggregatedTypedParameterViewModel<byte[]> PassiveSeasonProfile { get; }
        public AggregatedTypedParameterViewModel<DateTime> DateActivatePassiveTariff { get; }
        public ActiveTariffCalendarViewModel ActiveTariffCalendar { get; }
        public PassiveTariffCalendarViewModel PassiveTariffCalendar { get; }

        /// <summary>
        /// The calendars are not part of the base parameter collection, so the base Cleanup would
        /// not reach them.
        /// </summary>
        public override void Cleanup()
        {
            ActiveTariffCalendar.Cleanup();
            PassiveTariffCalendar.Cleanup();
            base.Cleanup();
        }
    }
}
