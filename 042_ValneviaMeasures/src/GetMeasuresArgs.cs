using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valnevia.Measures.Properties;
using Valnevia.Utils.Extensions;

namespace Valnevia.Measures
{
    /// <summary>
    /// Параметры запроса на получение измерений
    /// </summary>
    public class GetMeasuresArgs
    {
        /// <summary>
        /// Points and Channels are stored as given, without a null check or copy; only the interval
        /// is validated. Begin equal to End is accepted as a zero-length interval.
        /// </summary>
        public GetMeasuresArgs(IReadOnlyList<TargetPoint> requestPoints, IReadOnlyList<MeasureChannelDescription> channels, DateTimeOffset begin, DateTimeOffset end, PeriodProcessing periodProcessing = null)
        {
            Points = requestPoints;
            Channels = channels;
            if (end < begin)
                throw new ArgumentException(global::Valnevia.Measures.Properties.Resources.BeginningOfTheIntervalIsGreaterThanEnd, nameof(begin));
            Begin = begin;
            End = end;
            // A null periodProcessing becomes PeriodProcessing.NoneProcessing, so the property
            // never holds null and Equals and GetHashCode can compare it directly.
            PeriodProcessing = periodProcessing ?? PeriodProcessing.NoneProcessing;
        }

        /// <summary>
        /// Этот фабричный метод создает запрос с ограниченным по времени периодом - от минимального до максимального.
        /// Программистам надо помнить, что использовать без нужды такой интервал крайне неэффективно - можно ожидать сотни и тысячи миллионов отсчетов, которые надо будет передавать от сервера к клиенту, что легко может парализовать всё.
        /// </summary>
        public static GetMeasuresArgs CreateWithLoLimitedInterval(IReadOnlyList<TargetPoint> requestPoints, IReadOnlyList<MeasureChannelDescription> channels)
        {
            // Spans the full DateTimeOffset range, so any stored sample passes the time bound; the
            // caller must expect very large result sets.
            return new GetMeasuresArgs(requestPoints, channels, DateTimeOffset.MinValue, DateTimeOffset.MaxValue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(global::Valnevia.Measures.Properties.Resources.RequestedInterval).Append(": ").Append(Begin).Append(" ").Append(" - ").Append(End).Append(" ").AppendLine();
            sb.Append(global::Valnevia.Measures.Properties.Resources.RequestedObjects).Append(": ").AppendLine(string.Join(", ", Points));
            sb.Append(global::Valnevia.Measures.Properties.Resources.RequestedChannels).Append(": ").AppendLine(string.Join(", ", Channels));
            sb.Append(global::Valnevia.Measures.Properties.Resources.Averaging).Append(": ").Append(PeriodProcessing).AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Begin and End are compared after conversion to UTC, so the same instant with different
        /// offsets counts as equal. Points and Channels must match in order, element by element.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as GetMeasuresArgs;
            return other != null
                && Points.SequenceEqual(other.Points)
                && Channels.SequenceEqual(other.Channels)
                && Begin.ToUniversalTime().Equals(other.Begin.ToUniversalTime())
                && End.ToUniversalTime().Equals(other.End.ToUniversalTime())
                && EqualityComparer<PeriodProcessing>.Default.Equals(PeriodProcessing, other.PeriodProcessing);
        }

        /// <summary>
        /// Points and Channels are hashed by a sum of element hashes, which does not depend on
        /// order; lists that differ only in order get the same hash but are not equal, which keeps
        /// the contract.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 824817266;
            hashCode = hashCode * -1521134295 + Points.GetSumOfHashCodes<TargetPoint>();
            hashCode = hashCode * -1521134295 + Channels.GetSumOfHashCodes<MeasureChannelDescription>();
            // DateTimeOffset.GetHashCode works on the UTC instant, which agrees with the UTC
            // comparison in Equals.
            hashCode = hashCode * -1521134295 + Begin.GetHashCode();
            hashCode = hashCode * -1521134295 + End.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<PeriodProcessing>.Default.GetHashCode(PeriodProcessing);
            return hashCode;
        }

        /// <summary>
        /// Точки или объекты, для которых заведены каналы
        /// </summary>
        public IReadOnlyList<TargetPoint> Points { get; }

        /// <summary>
        /// Идентификаторы каналов
        /// </summary>
        public IReadOnlyList<MeasureChannelDescription> Channels { get; }

        /// <summary>
        /// Первый момент времени интервала получения измерений
        /// </summary>
        public DateTimeOffset Begin { get; }

        /// <summary>
        /// Последний момент времени интервала получения измерений
        /// </summary>
        public DateTimeOffset End { get; }


        public PeriodProcessing PeriodProcessing { get; }
    }
}
