/*
 * Holds the conditions of a metering query in an older form: objects, channels, a time interval,
 * an averaging period and an aggregation mode. ToRequest3 converts them to a MeteringsRequest3.
 * Callers build an instance with a constructor, fill it through AddObject, AddChannel and
 * SetInterval, then convert. The aggregation mode is used twice during conversion: once for how
 * points are combined and, when averaging is on, again for how values inside each period are
 * processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Valnevia.Data.DateTimes;
using Valnevia.Data.Measures;
using Validity = Valnevia.Data.Measures.Validity;

namespace Valnevia.Measures
{
    /// <summary>
    /// Условия выборки показаний
    /// </summary>
    [Serializable]
    [Obsolete]
    public class MeteringRequestParams2
    {
        /// <summary>
        /// Zero means averaging is off; ToRequest3 compares AveragingPeriod with it before it
        /// attaches period processing.
        /// </summary>
        public const int NoAveragingPeriod = 0;

        /// <summary>
        /// Длина периода для усреднения.
        /// Когда равен <see cref="NoAveragingPeriod"/>, то усреднение не выполняется.
        /// </summary>
        public int AveragingPeriod;
        /// <summary>
        /// Read only in ToRequest3, and only when AveragingPeriod is not NoAveragingPeriod; the two
        /// values together form the period passed to TPeriod.
        /// </summary>
        public PeriodUnit AveragingPeriodUnit;

        /// <summary>
        /// Способ агрегации объектов
        /// </summary>
        public Aggregation Aggregation;

        /// <summary>
        /// The lists are owned by this instance; RequestPoints and Channels hand out these same
        /// lists typed as IEnumerable.
        /// </summary>
        private readonly List<RequestPoint> _requestPoints;
        private readonly List<ChannelDescription> _channels;

        /// <summary>
        /// Начало запрашиваемого интервала
        /// </summary>
        private DateTime _begin;

        /// <summary>
        /// Окончание запрашиваемого интервала
        /// </summary>
        private DateTime _end;

        /// <summary>
        /// Фильтр по признакам достоверности значения
        /// </summary>
        private readonly List<Validity> _validities;

        /// <summary>
        /// Starts with an unlimited interval from DateTime.MinValue to DateTime.MaxValue and no
        /// averaging; _validities is not assigned here, so Validities returns null.
        /// </summary>
        public MeteringRequestParams2()
        {
            _requestPoints = new List<RequestPoint>();
            _channels = new List<ChannelDescription>();
            _begin = DateTime.MinValue;
            _end = DateTime.MaxValue;
            AveragingPeriod = NoAveragingPeriod;
        }

        public MeteringRequestParams2([NotNull] MeteringRequestParams2 request)
            : this(request, true)
        {
        }

        public MeteringRequestParams2([NotNull] MeteringRequestParams2 request, bool copyPointsAndChannels)
        {
            // With copyPointsAndChannels false, only the interval, averaging, validity filter and
            // aggregation are carried over; otherwise ToList gives the new instance its own lists,
            // so adding to one request does not change the other.
            _requestPoints = copyPointsAndChannels ? request.RequestPoints.ToList() : new List<RequestPoint>();
            _channels = copyPointsAndChannels ? request.Channels.ToList() : new List<ChannelDescription>();
            _begin = request.Begin;
            _end = request.End;
            AveragingPeriod = request.AveragingPeriod;
            AveragingPeriodUnit = request.AveragingPeriodUnit;
            // A null validity filter stays null rather than becoming an empty list.
            _validities = request.Validities?.ToList();
            Aggregation = request.Aggregation;
        }

        /// <summary>
        /// Points are kept as given, repeats included; validities stay null as in the parameterless
        /// constructor.
        /// </summary>
        public MeteringRequestParams2([NotNull] IEnumerable<RequestPoint> requestPoints, [NotNull] IEnumerable<ChannelDescription> channels)
        {
            _requestPoints = requestPoints.ToList();
            _channels = channels.ToList();
            _begin = DateTime.MinValue;
            _end = DateTime.MaxValue;
            AveragingPeriod = NoAveragingPeriod;
        }

        public MeteringsRequest3 ToRequest3()
        {
            // Both Sum variants map to Sum, both Avg variants map to Avg, and None stays None; any
            // other value throws, so a new Aggregation member has to be handled here and in the
            // second switch below.
            PointAggregation pointAggregation = PointAggregation.None;

            switch (Aggregation)
            {
                case Aggregation.SumAll:
                case Aggregation.SumAny:
                    pointAggregation = PointAggregation.Sum;
                    break;
                case Aggregation.AvgAll:
                case Aggregation.AvgAny:
                    pointAggregation = PointAggregation.Avg;
                    break;
                case Aggregation.None:
                    break;
                default:
                    throw new Exception($"Не могу преобразовать агрегацию {Aggregation} в новый запрос PointAggregation");
            }
            
            // Recursive points always get PointAggregation.Recursive whatever Aggregation is; e.g.
            // with SumAll, a point (5, recursive) becomes RequestPoint3(5, Recursive) and (7, not
            // recursive) becomes (7, Sum). The MeteringsRequest3 constructor applies Distinct to
            // both sequences.
            var res = new MeteringsRequest3(_requestPoints.Select(p => new RequestPoint3(p.ObjectId, p.Recursive ? PointAggregation.Recursive : pointAggregation)), _channels);
            res.SetInterval(_begin, _end);
            if (AveragingPeriod != NoAveragingPeriod)
            {
                // Sum is the fallback, so with Aggregation.None and averaging on, each period's
                // values are summed.
                ProcessingType processingType = ProcessingType.Sum;
                switch (Aggregation)
                {
                    case Aggregation.SumAll:
                    case Aggregation.SumAny:
                        processingType = ProcessingType.Sum;
                        break;
                    case Aggregation.AvgAll:
                    case Aggregation.AvgAny:
                        processingType = ProcessingType.Avg;
                        break;
                    case Aggregation.None:
                        break;
                    default:
                        throw new Exception($"Не могу преобразовать агрегацию {Aggregation} в новый запрос ProcessingType");
                }
                // Validities is null here when the instance was not copied from one that carried a
                // filter.
                res.SetPeriodProcessing(new PeriodProcessing(new TPeriod(this.AveragingPeriod, this.AveragingPeriodUnit), processingType, new Filters(this.Validities, true)));
            }

            return res;
        }

        /// <summary>
        /// Добавляет объекты в список запрашиваемых
        /// </summary>
        /// <param name="requestPoints">добавляемые объекты</param>
        public void AddObjects([NotNull] IEnumerable<RequestPoint> requestPoints)
        {
            if (requestPoints == null)
                throw new ArgumentNullException("requestPoints");

            // No membership check is made here, so repeated points stay in the list until
            // ToRequest3 passes them through Distinct.
            _requestPoints.AddRange(requestPoints);
        }

        public void AddObject(int objectId, bool recursive)
        {
            _requestPoints.Add(new RequestPoint(objectId, recursive));
        }

        /// <summary>
        /// Добавляет каналы в список запрашиваемых
        /// </summary>
        /// <param name="channels">добавляемые каналы</param>
        public void AddChannels([NotNull] IEnumerable<ChannelDescription> channels)
        {
            if (channels == null)
                throw new ArgumentNullException("channels");

            foreach (var channel in channels)
            {
                // Each channel goes through AddChannel(ChannelDescription), so channels already
                // present are skipped.
                AddChannel(channel);
            }
        }

        public void AddChannel(MeasureType type, IntervalType intervalType, ValueInterpretation valueInterpretation)
        {
            // This overload appends without the Contains check made by
            // AddChannel(ChannelDescription).
            _channels.Add(new ChannelDescription(type, intervalType, valueInterpretation));
        }

        /// <summary>
        /// Добавляет канал в список запрашиваемых
        /// </summary>
        /// <param name="channel">добавляемые канал</param>
        public void AddChannel(ChannelDescription channel)
        {
            // Contains uses ChannelDescription's equality to decide what counts as the same
            // channel.
            if (!_channels.Contains(channel))
                _channels.Add(channel);
        }

        /// <summary>
        /// Задает запращиваемый интервал
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        public void SetInterval(DateTime begin, DateTime end)
        {
            // Equal bounds are accepted and only an end strictly before the start is rejected;
            // e.g. 10:00–09:00 throws while 10:00–10:00 is stored.
            if (end < begin)
                throw new ArgumentException("Начало интервала больше окончания", "begin");

            _begin = begin;
            _end = end;
        }

        /// <summary>
        /// Объекты для запроса
        /// </summary>
        public IEnumerable<RequestPoint> RequestPoints
        {
            get { return _requestPoints; }
        }

        /// <summary>
        /// Запрашиваемые каналы
        /// </summary>
        public IEnumerable<ChannelDescription> Channels
        {
            get { return _channels; }
        }

        public DateTime Begin
        {
            get { return _begin; }
        }

        public DateTime End
        {
            get { return _end; }
        }

        /// <summary>
        /// Фильтр по признакам достоверности значения
        /// </summary>
        public IEnumerable<Data.Measures.Validity> Validities { get { return _validities; } }
    }
}
