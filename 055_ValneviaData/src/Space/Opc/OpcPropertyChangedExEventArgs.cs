using System;

namespace Valnevia.Data.Space.Opc
{
    /// <summary>
    /// Предназначен для расширения базового объекта событий при обновлении свойств OPC-объекта
    /// </summary>
    public class OpcPropertyChangedExEventArgs : OpcPropertyChangedEventArgs
    {
        /// <summary>
        /// конструктор
        /// </summary>
        public OpcPropertyChangedExEventArgs(IOpcProperty property, object oldValue, DateTime oldTimestamp, SeasonType oldSeason, Quality oldQuality,
            bool oldUpdated, bool save)
            : base(property, oldValue, oldTimestamp, oldQuality, save)
        {
            // The base overload first copies season and updated from the property; these
            // assignments then replace them with the caller's values.
            OldSeason = oldSeason;
            OldUpdated = oldUpdated;
        }
    }
}
