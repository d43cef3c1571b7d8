using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Measures;

namespace Valnevia.Measures
{
    public static class MeteringStorageExtentions
    {
        static MeteringStorageExtentions()
        {
            _holesComparer = new HolesComparer();
        }
        private static readonly HolesComparer _holesComparer;

        /// <summary>
        /// Дыра в измерениях: нет измерений. Для объекта область [Begin; End] является дырой, если нет ни одного измерения, пересекающегося с ней.
        /// Если у объекта есть измерения до begin, а также есть измерения после End, но нет измерений на промежутке от begin до end, то
        ///   данный метод вернет дыру на всем промежутке.
        /// Если же измерения есть и до, и после, и на промежутке, то этот промежуток не будет возвращен в качестве дыры.
        /// Есть ситуации с частичными дырами - т.е. если в последний период есть измерения, но нет измерения по старым интревалам, а на 2015 год есть измерения. В этом случае
        ///   будет найдена одна дыра на интервале (начало - 2015 год).
        /// Дыры не пересекаются.
        /// объекты могут приходить любые, к примеру объекты ТИ и ТУ, для них код побежит быстрее, проверим только наличие измереных по каналу,
        /// если объекты подстанции, то проверим дырку на всех полученных каналах измерений
        /// </summary>
        public static Dictionary<int, List<MeteringHole>> GetHolesOnInterval(
            this IMeteringStorage storage, int[] objectIds, DateTime begin, DateTime end,
            params ChannelDescription[] measureChannels)
        {
            // Duplicate ids are removed first so that each object gets exactly one entry and
            // ToDictionary cannot throw.
            objectIds = objectIds?.Distinct().ToArray();

            if (objectIds == null || objectIds.Length == 0)
                return new Dictionary<int, List<MeteringHole>>();

            // With no channels there is nothing to check, so each object maps to an empty hole
            // list.
            if (measureChannels == null || measureChannels.Length == 0)
                return objectIds.ToDictionary(id => id, id => new List<MeteringHole>());

            // сожержит информацию по дырам, рассчитанным на начало и конец интервала
            var holes = storage.RequestHoles(objectIds, begin, end, measureChannels).ToMeteringHolesDictionary();

            // Данные по измерениям объектов
            var lastByObject = storage.FindLastMeterings(objectIds, begin, end, measureChannels).ToMeteringDictionaryByObject();
            var firstByObject = storage.FindFirstMeterings(objectIds, begin, end, measureChannels).ToMeteringDictionaryByObject();

            var retvalue = new Dictionary<int, List<MeteringHole>>();
            foreach (var objid in objectIds)
            {
                var list = new List<MeteringHole>();
                retvalue[objid] = list;

                // No stored holes and no readings at either edge: every channel is a hole over the
                // whole interval.
                if (HasNothing(objid, holes, lastByObject, firstByObject))
                {
                    // Если нет измерений, то создам дыры по каналу для всего периода.
                    foreach (var ch in measureChannels)
                        list.Add(new MeteringHole(objid, ch, begin, end));

                    continue;
                }

                // Stored holes alone, with no first readings, still mean the whole interval is
                // treated as a hole per channel.
                if (!firstByObject.TryGetValue(objid, out var firstm))
                {
                    // Если нет измерений, то создам дыры по каналу для всего периода.
                    foreach (var ch in measureChannels)
                        list.Add(new MeteringHole(objid, ch, begin, end));

                    continue;
                }

                // Если самое первое значение позже, чем начало интервала,
                //      то for интервал начала поиска до момента диапазона firstFound
                var s = firstm.GroupBy(m => m.TimeBegin).Max(g => g.Key);
                if (s > begin)
                    foreach (var ch in measureChannels)
                        list.Add(new MeteringHole(objid, ch, begin, s));

                // Если самое последнее значение раньше конца интервала
                //      то for интервал от последнего найденного до конца диапазона End
                var e = lastByObject[objid].GroupBy(g => g.TimeEnd).Min(g => g.Key);
                if (e < end)
                    foreach (var ch in measureChannels)
                        list.Add(new MeteringHole(objid, ch, e, end));

                // Holes reported by the storage itself are appended after the edge holes.
                if (holes.TryGetValue(objid, out var holearr))
                    list.AddRange(holearr);
            }
            return retvalue;
        }

        /// <summary>
        /// True only when the object appears in none of the three lookups.
        /// </summary>
        private static bool HasNothing(int objectId,
            Dictionary<int, MeteringHole[]> holes,
            Dictionary<int, Metering[]> last,
            Dictionary<int, Metering[]> first)
        {
            var holelen = 0;
            if (holes.TryGetValue(objectId, out var holesarr))
                holelen = holesarr.Length;

            var lastlen = 0;
            if (last.TryGetValue(objectId, out var sarr))
                lastlen = sarr.Length;

            var firstlen = 0;
            if (first.TryGetValue(objectId, out var farr))
                firstlen = farr.Length;

            return holelen + lastlen + firstlen == 0;
        }
        #region Methods GetHoles

        /// <summary>
        /// Выполняет запрос о дырках в измерениях
        /// </summary>
        /// <param name="storage">Текущий сервис БД измерений</param>
        /// <param name="objectIds">Идентификаторы объектов</param>
        /// <param name="begin">Начала интервала формирования запроса</param>
        /// <param name="end">Окончание интервала формирования запроса</param>
        /// <param name="channels">Список каналов измерений</param>
        /// <returns>Возвращает коллекцию дыр в каналах измерений</returns>
        public static IEnumerable<MeteringHole> RequestHoles(this IMeteringStorage storage,
            int[] objectIds, DateTime begin, DateTime end, params ChannelDescription[] channels)
        {
            var requestParams = new MeteringHolesRequestParams();
            requestParams.AddObjects(objectIds);
            requestParams.SetInterval(begin, end);
            requestParams.AddChannels(channels);

            return storage.GetMeteringHoles(requestParams);
        }
        #endregion Methods GetHoles


        #region Methods GetMeteringsAct
        /// <summary>
        /// Возвращает измерения, чьи коцна интервалов попадают в интервал begin-end (не включая его границ)
        /// </summary>
        public static IEnumerable<Metering> FindLastMeterings(this IMeteringStorage storage,
            int[] objectIds, DateTime begin, DateTime end, params ChannelDescription[] channels)
        {
            var requestParams = new MeteringsRequest3();
            requestParams.AddObjects(objectIds.Select(id => new RequestPoint3(id)).ToArray());
            requestParams.AddChannels(channels);
            requestParams.SetPeriodProcessing(PeriodProcessing.LastProcessing);
            requestParams.SetInterval(begin, end);

            return storage.GetMeterings3(requestParams);
        }

        /// <summary>
        /// Возвращает измерения, чьи начала интервалов попадают в интервал begin-end (не включая его границ)
        /// </summary>
        public static IEnumerable<Metering> FindFirstMeterings(this IMeteringStorage storage,
            int[] objectIds, DateTime begin, DateTime end, params ChannelDescription[] channels)
        {
            var requestParams = new MeteringsRequest3();
            requestParams.AddObjects(objectIds.Select(id => new RequestPoint3(id)).ToArray());
            requestParams.AddChannels(channels);
            requestParams.SetInterval(begin, end);
            requestParams.SetPeriodProcessing(PeriodProcessing.FirstProcessing);

            return storage.GetMeterings3(requestParams);
        }

        #endregion Methods GetMeteringsAct
        #region EXT

        /// <summary>
        /// Groups holes by object id so each object has one array for lookup.
        /// </summary>
        public static Dictionary<int, MeteringHole[]> ToMeteringHolesDictionary(this IEnumerable<MeteringHole> holes)
        {
            return holes.GroupBy(h => h.Identity.IdObject).ToDictionary(g => g.Key, g => g.ToArray());
        }

        public static Dictionary<int, Metering[]> ToMeteringDictionaryByObject(this IEnumerable<Metering> meterings)
        {
            return meterings.GroupBy(m => m.IdObject).ToDictionary(g => g.Key, g => g.ToArray());
        }
        #endregion EXT
    }
}
