namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// OPC profile type
    /// </summary>
    public enum OpcProfileType
    {
        /// <summary>
        /// Profile
        /// </summary>
        Profile,

        /// <summary>
        /// Aux profile
        /// </summary>
        AuxProfile,

        /// <summary>
        /// Hour
        /// </summary>
        Hour,

        /// <summary>
        /// Day
        /// </summary>
        Day,

        /// <summary>
        /// Month
        /// </summary>
        Month,

        /// <summary>
        /// Interval
        /// </summary>
        Interval,

        /// <summary>
        /// Event log
        /// </summary>
        EventLog,

        /// <summary>
        /// Decade
        /// </summary>
        Decade,

        /// <summary>
        /// Shift
        /// </summary>
        Shift,

        /// <summary>
        /// Year
        /// </summary>
        Year,

        /// <summary>
        /// Current
        /// </summary>
        Current,

        /// <summary>
        /// Event
        /// </summary>
        Event
    }
}
