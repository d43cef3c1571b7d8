/*
 * Seven day slots for a tariff week, all starting at the one required day. SetDay is internal, so
 * code outside the assembly changes slots through TariffCalendar.SetDay, which checks membership
 * first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valnevia.Data.Tariffs
{
    public class TariffWeek
    {
        readonly List<TariffDay> _days;

        public TariffWeek(TariffDay day)
        {
            if (day == null)
                throw new ArgumentNullException("day");

            _days = new List<TariffDay>();
            for (int i = 0; i < 7; i++)
            {
                _days.Add(day);
            }
        }

        public string Name { get; set; }

        public System.Collections.ObjectModel.ReadOnlyCollection<TariffDay> Days
        {
            get { return _days.AsReadOnly(); }
        }

        internal void SetDay(int index, TariffDay day)
        {
            _days[index] = day;
        }
    }
}
