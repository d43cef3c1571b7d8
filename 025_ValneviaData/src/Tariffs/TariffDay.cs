/*
 * A named day profile with 24 hourly tariff values, each starting at 1; the array's length is
 * fixed.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Valnevia.Data.Tariffs
{
    public class TariffDay
    {
        public TariffDay()
        {
            HoursTariffs = Enumerable.Repeat(1, 24).ToArray();
        }

        public int[] HoursTariffs { get; }

        public string Name { get; set; }
    }
}
