/*
 * Describes a simple measurement query: an array of channel identities, a closed time range, a
 * processing type and an optional quality mask. Instances come only from the static factories. The
 * factories fill open ends with DateTimeOffset.MinValue or MaxValue and choose First, Last or None
 * processing. The private constructor checks the inputs. Everything except QualityMask is fixed at
 * construction. The mask stays null until one of the two setters is called, so callers set it
 * after creating the object.
 */
using Valnevia.Data.Measures.CIM;
using Valnevia.Measures.Properties;
using System;


namespace Valnevia.Measures
{
    public class GetMeasuresSimpleArgs
    {
        public MeasureChannelIdentity[] MeasureChannels { get; }

        public DateTimeOffset Begin { get; }

        public DateTimeOffset End { get; }

        public ProcessingType Processing { get; }

        /// <summary>
        /// Null means no mask was set. This is the only property that can change after
        /// construction.
        /// </summary>
        public QualityInternal? QualityMask { get; private set; }

        
        public void SetQualityMask(QualityInternal mask)
        {
            QualityMask = mask;
        }

        public void SetQualityOnlyGoodMask()
        {
            // Assigns zero rather than a named mask value, so the nullable property now has a
            // value, unlike on a freshly created instance.
            QualityMask = 0;
        }

        /// <summary>
        /// Получить последние записанные измерения без ограничений по времени выборки
        /// </summary>
        public static GetMeasuresSimpleArgs LastMeasures(MeasureChannelIdentity[] measureChannels)
        {
            // MinValue to MaxValue covers every time, so Last processing picks the latest recorded
            // values with no bound.
            return new GetMeasuresSimpleArgs(measureChannels, DateTimeOffset.MinValue, DateTimeOffset.MaxValue, ProcessingType.Last);
        }

        /// <summary>
        /// Получить последние записанные измерения до определенного времени
        /// </summary>
        public static GetMeasuresSimpleArgs LastMeasuresOnTime(MeasureChannelIdentity[] measureChannels, DateTimeOffset time)
        {
            return new GetMeasuresSimpleArgs(measureChannels, DateTimeOffset.MinValue, time, ProcessingType.Last);
        }

        /// <summary>
        /// Получить последние записанные измерения на диапазоне времени
        /// </summary>
        public static GetMeasuresSimpleArgs LastMeasuresOnInterval(MeasureChannelIdentity[] measureChannels, DateTimeOffset begin, DateTimeOffset end)
        {
            return new GetMeasuresSimpleArgs(measureChannels, begin, end, ProcessingType.Last);
        }

        /// <summary>
        /// Получить первые записанные измерения с определенного времени без ограничения по дате окончания
        /// </summary>
        public static GetMeasuresSimpleArgs FirstMeasuresFromTime(MeasureChannelIdentity[] measureChannels, DateTimeOffset time)
        {
            // Only the start is bounded. The end is left open at MaxValue.
            return new GetMeasuresSimpleArgs(measureChannels, time, DateTimeOffset.MaxValue, ProcessingType.First);
        }

        /// <summary>
        /// Получить первые записанные измерения на диапазоне времени
        /// </summary>
        public static GetMeasuresSimpleArgs FirstMeasuresOnInterval(MeasureChannelIdentity[] measureChannels, DateTimeOffset begin, DateTimeOffset end)
        {
            return new GetMeasuresSimpleArgs(measureChannels, begin, end, ProcessingType.First);
        }

        /// <summary>
        /// Получить все записанные измерения на диапазоне времени
        /// </summary>
        public static GetMeasuresSimpleArgs MeasuresOnInterval(MeasureChannelIdentity[] measureChannels, DateTimeOffset begin, DateTimeOffset end)
        {
            return new GetMeasuresSimpleArgs(measureChannels, begin, end, ProcessingType.None);
        }


        private GetMeasuresSimpleArgs(MeasureChannelIdentity[] measureChannels, DateTimeOffset begin, DateTimeOffset end, ProcessingType processing)
        {
            // Null is rejected here, but an empty array passes. The array reference is stored as
            // given, so later changes to the caller's array show through this property.
            MeasureChannels = measureChannels ?? throw new ArgumentNullException(nameof(measureChannels));
            // Equal bounds are allowed, so a single instant with begin equal to end is a valid
            // range.
            if (begin > end)
            {
                throw new ArgumentException(string.Format(Resources.BeginCannotBeGreaterThenEnd, begin, end));
            }
            Begin = begin;
            End = end;
            Processing = processing;
        }

    }
}
