using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Validity = Valnevia.Data.Measures.Validity;
using Valnevia.Utils.Extensions;

namespace Valnevia.Measures
{
    /// <summary>
    /// Параметры запроса для получения данных учетов ПКУ
    /// </summary>
    [Serializable]
    public class MeteringRequestParams
    {
        /// <summary>
        /// Shallow copy: IdChannels and Status share the source lists. QualityMask is not copied
        /// and stays null.
        /// </summary>
        public MeteringRequestParams(MeteringRequestParams request)
        {
            IdChannels = request.IdChannels;
            AllMeterings = request.AllMeterings;
            TimeBegin = request.TimeBegin;
            TimeEnd = request.TimeEnd;
            Period = request.Period;
            TimeZoneId = request.TimeZoneId;
            Status = request.Status;
            AggregationByChannels = request.AggregationByChannels;
            AgggregateCurrentByTimes = request.AgggregateCurrentByTimes;
            Recursive = request.Recursive;
        }

        public MeteringRequestParams(IEnumerable<IdentityChannelDescription> channels)
        {
            // Reuses the sequence when it already is an IList, so later changes to that list show
            // up here; otherwise it takes a snapshot.
            IdChannels = channels as IList<IdentityChannelDescription> ?? channels.ToList();
        }

        public MeteringRequestParams(IEnumerable<int> objects, IEnumerable<ChannelDescription> channels)
        {
            IdChannels = IdentityChannelDescription.GetList(objects, channels);
        }
        /// <summary>
        /// Список пар [id узла, код канала] с которыми работаем
        /// </summary>
        public IList<IdentityChannelDescription> IdChannels;

        /// <summary>
        /// Признак запрашивать всю историю каналов учетов
        /// </summary>
        public bool AllMeterings;
        
        /// <summary>
        /// Рекурсивный запрос - если для каналов учета задан TimeZoneId то запрашивать ли данные с подрядчинённых узлов
        /// </summary>
        public bool Recursive { get; set; } = true;

        /// <summary>
        /// Начало интервала выборки данных учётов
        /// </summary>
        public DateTime TimeBegin;

        /// <summary>
        /// Конец интервала выборки данных учётов
        /// </summary>
        public DateTime TimeEnd = DateTime.MaxValue;

        /// <summary>
        /// Период объединения (на такие участки разбивается весь интервал выборки)
        /// </summary>
        public int Period;

        /// <summary>
        /// Маска на поле quality при выборке значений учетов
        /// </summary>
        public QualityInternal? QualityMask;

        /// <summary>
        /// Родной часовой пояс данных канала - начала интервалов выборки учётов будут в таймзоне объекта канала а не в локальной сервера БД
        /// </summary>
        public string TimeZoneId;

        /// <summary>
        /// Статусы, которые мы запрашиваем
        /// </summary>
        public IList<Validity> Status;

        /// <summary>
        /// Агрегация суммима всех каналов
        /// </summary>
        public Aggregation AggregationByChannels;

        /// <summary>
        /// Агрегировать параметры только на временных точках
        /// </summary>
        public bool AgggregateCurrentByTimes;
    }

    /// <summary>
    /// Extensions методы для создания новых запросов учетов из старых параметров запросов учетов
    /// </summary>
    public static class MeteringRequestParamsExtentions
    {
        /// <summary>
        /// Splits the old request into one new request per distinct channel. Each request holds
        /// every object that has that channel, with the same point aggregation. For example,
        /// (1,A),(2,A),(1,B) gives A:[1,2] and B:[1].
        /// </summary>
        public static IEnumerable<MeteringsRequest3> ToRequest3(this MeteringRequestParams r)
        {
            PointAggregation agg = PointAggregation.None;
            switch (r.AggregationByChannels)
            {
                case Aggregation.SumAll:
                    agg = PointAggregation.Sum;
                    break;
                case Aggregation.AvgAll:
                    agg = PointAggregation.Avg;
                    break;
                case Aggregation.Last:
                    agg = PointAggregation.Last;
                    break;
                case Aggregation.First:
                    agg = PointAggregation.First;
                    break;
                case Aggregation.MinAll:
                    agg = PointAggregation.Min;
                    break;
                case Aggregation.MaxAll:
                    agg = PointAggregation.Max;
                    break;
                default:
                    // Any Aggregation value not listed above ends up here. None falls through and
                    // keeps PointAggregation.None.
                    throw new Exception($"Не могу преобразовать агрегацию {r.AggregationByChannels} в новый запрос PointAggregation");
                case Aggregation.None:
                    break;
            }
            
            var channels = new Dictionary<ChannelDescription, List<int>>();
            foreach (IdentityChannelDescription idChannel in r.IdChannels)
            {
                if (!channels.ContainsKey(idChannel.Channel)) channels[idChannel.Channel] = new List<int>();
                channels[idChannel.Channel].Add(idChannel.IdObject);
            }
            var query = new List<MeteringsRequest3>();

            foreach(KeyValuePair<ChannelDescription, List<int>> kv in channels)
            {
                var request = new MeteringsRequest3(kv.Value.Select(id => new RequestPoint3(id, agg)), new[] { kv.Key });
                // With AllMeterings set, no interval is given, so the whole history is requested.
                if (!r.AllMeterings)
                    request.SetInterval(r.TimeBegin, r.TimeEnd);
                // Period processing is attached only with a nonzero period, or for Last/First,
                // where a single value per interval is needed even with period 0.
                if (r.Period != 0 ||
                    r.AggregationByChannels == Aggregation.Last ||
                    r.AggregationByChannels == Aggregation.First)
                {
                    // Sum is the starting value, so Aggregation.None with a nonzero period is
                    // processed as a sum.
                    ProcessingType processingType = ProcessingType.Sum;
                    switch (r.AggregationByChannels)
                    {
                        case Aggregation.SumAll:
                            processingType = ProcessingType.Sum;
                            break;
                        case Aggregation.AvgAll:
                            processingType = ProcessingType.Avg;
                            break;
                        case Aggregation.Last:
                            processingType = ProcessingType.Last;
                            break;
                        case Aggregation.First:
                            processingType = ProcessingType.First;
                            break;
                        case Aggregation.MinAll:
                            processingType = ProcessingType.Min;
                            break;
                        case Aggregation.MaxAll:
                            processingType = ProcessingType.Max;
                            break;
                        default:
                            throw new Exception($"Не могу преобразовать агрегацию {r.AggregationByChannels} в новый запрос ProcessingType");
                        case Aggregation.None:
                            break;
                    }

                    // The filter carries only the requested validity statuses. QualityMask and
                    // TimeZoneId from the old request are not transferred.
                    request.SetPeriodProcessing(new PeriodProcessing(
                        Data.DateTimes.TPeriod.FromOldMannerPeriod(r.Period),
                        processingType,
                        new Filters(null, null, r.Status?.ToArray(), true)));
                }
                query.Add(request);
            }
            return query;
        }
    }
}
