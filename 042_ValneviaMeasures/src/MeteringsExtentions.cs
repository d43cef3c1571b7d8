/*
 * Converts ObjectMeasure records to Metering values, matches meterings against channel
 * descriptions, maps interval types to numeric codes and back, builds display titles for channels,
 * and aggregates reading quality. The quality overloads all end in the IEnumerable<Quality>
 * version, which feeds each quality into a QualityAggregator seeded with Ok. The object-filtered
 * overload aggregates only the listed objects and replaces the result when some listed object has
 * no reading. The WithQuality methods return new copies rather than changing the metering passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Quality = Valnevia.Data.Measures.CIM.Quality;
using Valnevia.Data.Space;

namespace Valnevia.Measures
{
    public static class MeteringsExtentions
    {
        /// <summary>
        /// The channel is rebuilt from the measure's Type, IntervalType and ValueInterpretation;
        /// the final Metering argument is passed as null.
        /// </summary>
        public static Metering ToMetering(this ObjectMeasure om)
        {
            return new Metering(
                om.Object.Id,
                new ChannelDescription(om.Measure.Type, om.Measure.IntervalType, om.Measure.ValueInterpretation),
                om.Measure.TimeBegin,
                om.Measure.TimeEnd,
                om.Measure.Quality,
                om.Measure.Source,
                om.Measure.Value,
                null
            );
        }

        /// <summary>
        /// A metering belongs to a channel only when all three parts, Type, IntervalType and
        /// ValueInterpretation, are equal.
        /// </summary>
        public static bool CheckChannel(this Metering metering, ChannelDescription channel)
        {
            return metering.Type == channel.Type &&
                   metering.IntervalType == channel.IntervalType &&
                   metering.ValueInterpretation == channel.ValueInterpretation;
        }

        /// <summary>
        /// Also requires the object id to match, then reuses the three-part channel check.
        /// </summary>
        public static bool CheckChannel(this Metering metering, IdentityChannelDescription channel)
        {
            return metering.IdObject == channel.IdObject && metering.CheckChannel(channel.Channel);
        }

        public static IdentityChannelDescription IdChannel(this Metering metering)
        {
            return new IdentityChannelDescription(metering.IdObject, metering.Channel);
        }

        /// <summary>
        /// Each named interval gets its own code; any other value gives -1. PluginIntervalType
        /// below is the reverse mapping.
        /// </summary>
        public static int DictionaryIntervalType(this IntervalType interval)
        {
            switch (interval)
            {
                case IntervalType.Second:
                    return 1500000;
                case IntervalType.Minute:
                    return 1500010;
                case IntervalType.Day:
                    return 1500030;
                case IntervalType.Month:
                    return 1500040;
                case IntervalType.Quarter:
                    return 1500050;
                case IntervalType.Hour:
                    return 1500020;
                case IntervalType.Year:
                    return 1500060;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Codes without a case fall back to Second, so an interval that DictionaryIntervalType
        /// maps to -1 comes back as Second, while Hour goes to 1500020 and back to Hour.
        /// </summary>
        public static IntervalType PluginIntervalType(int interval)
        {
            switch (interval)
            {
                case 1500000:
                    return IntervalType.Second;
                case 1500010:
                    return IntervalType.Minute;
                case 1500020:
                    return IntervalType.Hour;
                case 1500030:
                    return IntervalType.Day;
                case 1500040:
                    return IntervalType.Month;
                case 1500050:
                    return IntervalType.Quarter;
                case 1500060:
                    return IntervalType.Year;
                default:
                    return IntervalType.Second;
            }
        }

        /// <summary>
        /// The None type gets fixed text; otherwise the dictionary, when given, is searched by the
        /// type's integer value, and the enum's Description attribute is used only if no object is
        /// found.
        /// </summary>
        public static string Title(this ChannelDescription description, ISpaceDictionary dictionary = null)
        {
            if (description.Type == MeasureType.None) return @"Отсутствует канал измерений";
            var obj = dictionary?.GetObjectByID((int) description.Type);

            return obj != null? obj.Name: DescriptionAttr(description.Type);
        }

        public static string Title(this IdentityChannelDescription description, ISpaceDictionary dictionary = null)
        {
            return description.Channel.Title(dictionary);
        }

        /// <summary>
        /// Reads the Description attribute of the enum member; a value that is not a named member
        /// has no field, so the value's own text is returned.
        /// </summary>
        private static string DescriptionAttr<T>(T source)
        {
            var fi = source.GetType().GetField(source.ToString());
            if (fi == null)
                return source.ToString();
            var attributes = (DescriptionAttribute[]) fi.GetCustomAttributes(
                typeof (DescriptionAttribute), false);

            // A named member without a Description attribute is shown by its name.
            if (attributes.Length == 0)
                return source.ToString();

            return attributes[0].Description;
        }

        /// <summary>
        /// Период измерения в секундах
        /// </summary>
        /// <param name="metering"></param>
        /// <returns></returns>
        public static double PeriodSec(this Metering metering)
        {
            // Example: a reading from 10:00 to 10:15 gives 900; the value is negative when TimeEnd
            // precedes TimeBegin.
            return (metering.TimeEnd - metering.TimeBegin).TotalSeconds;
        }

        #region Quality

        /// <summary>
        /// Агрегация качества для переданных объектов.
        /// Агрегируются все качетсва, ассоциированные с объектами.
        /// </summary>
        public static Quality AggregateQuality(this IEnumerable<Metering> meterings, IEnumerable<int> idObjects)
        {
            if (idObjects == null)
                // Если объекты не указаны, то агрегируются все качества
                return meterings.AggregateQuality();

            // Контрольная сумма (для проверки совпадения idObjects ис meterings)
            int idSum = 1;
            // Both sums start at 1; every listed id is added into idSum, while aggregateIdSum gets
            // each found object once. With ids 3 and 5, idSum is 9; meterings for both give 9, but
            // meterings for only 3 give 4, sending the method to the fallback below.
            var objecIds = new HashSet<int>();
            foreach (var id in idObjects)
            {
                objecIds.Add(id);
                idSum += id;
            }

            var aggregateIdSum = 1;
            var foundIds = new HashSet<int>();
            var aggregator = new QualityAggregator(QualityInternal.Ok);
            // Meterings of objects outside the list are skipped and do not affect the quality.
            foreach (var metering in meterings)
            {
                if (objecIds.Contains(metering.IdObject))
                {
                    aggregator.AddToAggregation(metering.Quality);
                    // Each object's id is added once, however many readings it has.
                    if (foundIds.Add(metering.IdObject))
                        aggregateIdSum += metering.IdObject;
                }
            }

            if (idSum == aggregateIdSum)
                // Найдены все указанные объекты.
                return aggregator.GetResult();

               // Objects are missing: if the aggregate shows no data at all, the result is
               // NoData; otherwise it becomes Damaged.
               var quality = aggregator.GetResult();
               if (quality.NoData && !quality.Ok)
                {
                    return new Quality(QualityInternal.NoData, SourceScada.NotDefined);
                }

                 return new Quality(QualityInternal.Damaged, SourceScada.NotDefined);
        }

        /// <summary>
        /// The cast makes the call bind to the IEnumerable overload; passed as an array it would
        /// resolve to this params method again and recurse.
        /// </summary>
        public static Quality AggregateQuality(params Quality[] qualities)
        {
            return AggregateQuality((IEnumerable<Quality>) qualities);
        }

        /// <summary>
        /// An empty sequence of meterings ends as NoData through the overload below.
        /// </summary>
        public static Quality AggregateQuality(this IEnumerable<Metering> meterings)
        {
            return AggregateQuality(meterings.Select(m => m.Quality));
        }

        public static Quality AggregateQuality(this IEnumerable<Quality> qualities)
        {
            // An empty sequence is NoData rather than the Ok seed of the
            // aggregator.
            if (!qualities.Any()) return new Quality(QualityInternal.NoData, SourceScada.NotDefined);

            var aggregator = new QualityAggregator(QualityInternal.Ok);
            foreach (var quality in qualities)
                aggregator.AddToAggregation(quality);

            return aggregator.GetResult();
        }

        #endregion Quality

        #region Изменения составные части

        /// <summary>
        /// Returns a new Metering built by the copy constructor with only Quality set from the
        /// given code and source.
        /// </summary>
        public static Metering WithQuality(this Metering metering, QualityInternal quality, SourceScada source)
        {
            return new Metering(metering) { Quality = new Quality(quality, source) };
        }

        /// <summary>
        /// Same as above for Metering2.
        /// </summary>
        public static Metering2 WithQuality(this Metering2 metering, QualityInternal quality, SourceScada source)
        {
            return new Metering2(metering) { Quality = new Quality(quality, source) };
        }

        #endregion Изменения составные части
    }
}
