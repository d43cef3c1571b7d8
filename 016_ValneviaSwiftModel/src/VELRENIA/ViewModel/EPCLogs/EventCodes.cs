using System.Collections.Generic;
using System.Globalization;
using Valnevia.Swift.Strings.Properties;

namespace VELRENIA.ViewModel.EPCLogs
{
    /// <summary>
    /// Texts of the fields of a power quality event code: the event type (bits 0-7), the phases
    /// (bits 8-10, one bit per phase A, B, C) and the marking of the event (bits 16-23).
    /// </summary>
    public static class EventCodes
    {
        private static readonly Dictionary<int, string> EventTypes = new Dictionary<int, string>
        {
            [1] = "Провал напряжения",
            [2] = "Перенапряжение",
            [3] = "Прерывание напряжения",
        };

        /// <summary>The type's text; an unknown type gives its number.</summary>
        public static string EventText(int type) =>
            EventTypes.TryGetValue(type, out var text) ? text : type.ToString(CultureInfo.InvariantCulture);

        /// <summary>The marking of the event (an event during another one is marked).</summary>
        public static string MarkingText(int marking) => marking == 0 ? "Нет" : "Да";

        /// <summary>The phases of the event, e.g. "A, C".</summary>
        public static string PhaseText(int phases)
        {
            var names = new List<string>();
            if ((phases & 1) != 0)
                names.Add(Resources.PhaseA);
            if ((phases & 2) != 0)
                names.Add(Resources.PhaseB);
            if ((phases & 4) != 0)
                names.Add(Resources.PhaseC);
            return string.Join(", ", names);
        }
    }
}
