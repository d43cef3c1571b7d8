/*
 * Describes which objects and channels to read metering values for, over which time interval and
 * with which per-period processing, and renders the request as text. Each point and channel is
 * held only once: the sequence constructor applies Distinct, and the Add methods check membership
 * or build a set union before adding. The interval defaults to the full DateTime range, which
 * IsNotLimitedInterval recognizes. SetInterval replaces the interval after checking the order of
 * the bounds, and SetIntervalUTC first converts both bounds with ToUniversalTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace Valnevia.Measures
{
    /// <summary>
    /// Условия выборки показаний
    /// </summary>
    [Serializable]
    public class MeteringsRequest3
    {
        /// <summary>
        /// The lists are owned by this instance; RequestPoints and Channels expose these same lists
        /// typed as IEnumerable.
        /// </summary>
        private readonly List<RequestPoint3> _requestPoints;
        private readonly List<ChannelDescription> _channels;

        /// <summary>
        /// Starts unlimited in time, with PeriodProcessing.NoneProcessing and
        /// CalcConsumptionByIndications false.
        /// </summary>
        public MeteringsRequest3()
        {
            _requestPoints = new List<RequestPoint3>();
            _channels = new List<ChannelDescription>();
            Begin = DateTime.MinValue;
            End = DateTime.MaxValue;
            PeriodProcessing = PeriodProcessing.NoneProcessing;
        }

        public MeteringsRequest3([NotNull] MeteringsRequest3 request)
            : this(request, true)
        {
        }

        public MeteringsRequest3([NotNull] MeteringsRequest3 request, bool copyPointsAndChannels)
        {
            // With copyPointsAndChannels false, the copy starts with empty lists but keeps the
            // interval, the flag and the processing. The lists are new either way, so later
            // additions do not reach the source request.
            _requestPoints = copyPointsAndChannels ? request.RequestPoints.ToList() : new List<RequestPoint3>();
            _channels = copyPointsAndChannels ? request.Channels.ToList() : new List<ChannelDescription>();
            Begin = request.Begin;
            End = request.End;
            CalcConsumptionByIndications = request.CalcConsumptionByIndications;
            // PeriodProcessing is rebuilt through its copy constructor rather than shared by
            // reference with the source.
            PeriodProcessing = new PeriodProcessing(request.PeriodProcessing);
        }

        public MeteringsRequest3([NotNull] IEnumerable<RequestPoint3> requestPoints, [NotNull] IEnumerable<ChannelDescription> channels)
        {
            // Distinct removes repeats by the element types' own equality, so two equal
            // RequestPoint3 values collapse into one entry.
            _requestPoints = requestPoints.Distinct().ToList();
            _channels = channels.Distinct().ToList();
            Begin = DateTime.MinValue;
            End = DateTime.MaxValue;
            PeriodProcessing = PeriodProcessing.NoneProcessing;
        }

        /// <summary>
        /// Добавляет объекты в список запрашиваемых
        /// </summary>
        /// <param name="requestPoints">добавляемые объекты</param>
        public void AddObjects([NotNull] IEnumerable<RequestPoint3> requestPoints)
        {
            if (requestPoints == null)
                throw new ArgumentNullException("requestPoints");
            // requestPoints is enumerated more than once (Count here, then again below), so a
            // lazily computed sequence is evaluated repeatedly. Above 100 combined items, e.g. 60
            // held plus 50 new, the list is rebuilt from a HashSet union; this avoids linear
            // Contains checks, but the order of the earlier list is not kept.
            if (requestPoints.Count() + _requestPoints.Count > 100)
            {
                var c = new HashSet<RequestPoint3>(_requestPoints);
                c.UnionWith(requestPoints);
                _requestPoints.Clear();
                _requestPoints.AddRange(c);
            }
            else
            {
                // For smaller lists, the HashSet drops repeats among the new points and Contains
                // filters out those already held; ToArray evaluates that filter against the list
                // as it stood before anything is appended.
                var hashSet = new HashSet<RequestPoint3>(requestPoints);
                _requestPoints.AddRange(hashSet.Where(rp => !_requestPoints.Contains(rp)).ToArray());
            }
        }

        /// <summary>
        /// The double from TotalSeconds is cast to int, so fractions are cut off: a span of 90.7 s
        /// gives 90.
        /// </summary>
        public int GetTotalsSeconds() => (int)(End - Begin).TotalSeconds;

        /// <summary>
        /// Добавляет объект в список запрашиваемых
        /// </summary>
        /// <param name="objectId">добавляемый объект</param>
        public void AddObject(int objectId)
        {
            var requestPoint = new RequestPoint3(objectId);
            // Both single-object overloads add a point only if no equal one is held; this one uses
            // the single-argument RequestPoint3 constructor.
            if (!_requestPoints.Contains(requestPoint))
                _requestPoints.Add(requestPoint);
        }

        public void AddObject(int objectId, PointAggregation pointAggregation)
        {
            var requestPoint = new RequestPoint3(objectId, pointAggregation);
            if (!_requestPoints.Contains(requestPoint))
                _requestPoints.Add(requestPoint);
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
                AddChannel(channel);
            }
        }

        /// <summary>
        /// Добавление канала в список запрашиваемых
        /// </summary>
        /// <param name="type">тип канала (см.<see cref="Data.Measures.MeasureType"/>)</param>
        /// <param name="intervalType">тип интервала (см.<see cref="Data.Measures.IntervalType"/>)</param>
        /// <param name="valueInterpretation">интерпретация значения (см.<see cref="Data.Measures.ValueInterpretation"/>)</param>
        public void AddChannel(Data.Measures.MeasureType type, Data.Measures.IntervalType intervalType, Data.Measures.ValueInterpretation valueInterpretation)
        {
            var channelDescription = new ChannelDescription(type, intervalType, valueInterpretation);
            if (!_channels.Contains(channelDescription))
                _channels.Add(channelDescription);
        }

        public void AddChannel(ChannelDescription channel)
        {
            if (!_channels.Contains(channel))
                _channels.Add(channel);
        }

        /// <summary>
        /// Only channels are cleared; objects, interval and processing stay as they are.
        /// </summary>
        public void ClearChannels() => _channels.Clear();

        /// <summary>
        /// Задает запащиваемый интервал
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        public void SetIntervalUTC(DateTime begin, DateTime end) => SetInterval(begin.ToUniversalTime(), end.ToUniversalTime());

        /// <summary>
        /// Задает запращиваемый интервал
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        public void SetInterval(DateTime begin, DateTime end)
        {
            // Equal bounds are allowed. Through SetIntervalUTC this check compares the already
            // converted UTC values.
            if (end < begin)
                throw new ArgumentException("Начало интервала больше окончания", nameof(begin));

            Begin = begin;
            End = end;
        }

        /// <summary>
        /// Stores a PeriodProcessing built from the argument rather than the argument itself, in
        /// the same way as the copy constructor.
        /// </summary>
        public void SetPeriodProcessing(PeriodProcessing periodProcessing) => PeriodProcessing = new PeriodProcessing(periodProcessing);

        /// <summary>
        /// True only for the exact defaults set by the constructors; any other bounds set through
        /// SetInterval make it false.
        /// </summary>
        public bool IsNotLimitedInterval => Begin == DateTime.MinValue && End == DateTime.MaxValue;

        /// <summary>
        /// Объекты для запроса
        /// </summary>
        public IEnumerable<RequestPoint3> RequestPoints => _requestPoints;

        /// <summary>
        /// Запрашиваемые каналы
        /// </summary>
        public IEnumerable<ChannelDescription> Channels => _channels;

        /// <summary>
        /// Начало запрашиваемого интервала
        /// </summary>
        public DateTime Begin { get; private set; }

        /// <summary>
        /// Окончание запрашиваемого интервала
        /// </summary>
        public DateTime End { get; private set; }

        /// <summary>
        /// Set to PeriodProcessing.NoneProcessing by the other constructors, copied in the copy
        /// constructor, and otherwise changed only through SetPeriodProcessing.
        /// </summary>
        public PeriodProcessing PeriodProcessing { get; private set; }

        /// <summary>
        /// Считается ли расход
        /// если выборку по показаниям, в том числе найдена только одна точка
        /// это выборка с крайними точками
        /// если выборка по стр. данным, то только одна точка
        /// </summary>
        public bool CalcConsumptionByIndications { get; set; }

        /// <summary>
        /// Builds multi-line text: the interval with each bound's DateTimeKind, so local and UTC
        /// values can be told apart, then points, channels and processing, each rendered through
        /// its ToString.
        /// </summary>
        public string GetFullDescription()
        {
            var bb = new StringBuilder();
            bb.Append("запрашиваемый интервал: ").Append(Begin).Append(" ").Append(Begin.Kind).Append(" - ").Append(End)
                .Append(" ").Append(End.Kind)
                .AppendLine();
            bb.Append("запрашиваемые объекты: ").AppendLine(string.Join(", ", _requestPoints));
            bb.Append("запрашиваемые каналы: ").AppendLine(string.Join(", ", _channels));
            bb.Append("усреднение: ").Append(this.PeriodProcessing)
                .AppendLine();
            return bb.ToString();
        }
    }
}
