namespace Valnevia.Swift.Model.Objects.Devices.Tariffs
{
    using System;
    using Grid;

    /// <summary>
    /// Base tariff calendar.
    /// </summary>
    public class Calendar : BaseObject
    {
        /// <summary>
        /// Has no parameters of its own; derived calendars must assign the profile, name and CRC
        /// properties before use.
        /// </summary>
        internal Calendar(IObjectBase deviceObject) : base(deviceObject)
        {
        }

        /// <summary>
        /// Get active calendar dlms data wrapped into domain object.
        /// </summary>
        public TariffCalendar FindTariffCalendar(Core.ISwiftCore core)
        {
            // The converter is resolved through the core so this object does not depend on a
            // particular calendar format.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            return core.FindTariffCalendar(DayProfile.Value, WeekProfile.Value, SeasonProfile.Value);
        }

        /// <summary>
        /// Name current tariff.
        /// </summary>
        public TypedParameter<string> TariffName { get; protected set; }

        /// <summary>
        /// Season profile data.
        /// </summary>
        public TypedParameter<byte[]> SeasonProfile { get; protected set; }

        /// <summary>
        /// Week profile data.
        /// </summary>
        public TypedParameter<byte[]> WeekProfile { get; protected set; }

        /// <summary>
        /// Day profile data.
        /// </summary>
        public TypedParameter<byte[]> DayProfile { get; protected set; }

        /// <summary>
        /// Current DAY_PROFILE CRC.
        /// </summary>
        public TypedParameter<uint> DayCrc { get; protected set; }

        /// <summary>
        /// Current WEEK_PROFILE CRC.
        /// </summary>
        public TypedParameter<uint> WeekCrc { get; protected set; }

        /// <summary>
        /// Current SEASON_PROFILE CRC.
        /// </summary>
        public TypedParameter<uint> SeasonCrc { get; protected set; }
    }
}
