using System;
using System.Collections.Generic;

using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage.DAL
{
    public interface IDalLinks
    {
        void ClearLinks();

        IEnumerable<TblLinkObjects> GetLinks(int fromId, int toId);

        /// <summary>
        /// Выборка связей по каждому объекту
        /// </summary>
        /// <param name="objectId">идентификатор объекта</param>
        /// <param name="bFromObject">true - идентификатор объекта является значением "From"</param>
        IEnumerable<TblLinkObjects> GetLinks(int objectId, bool bFromObject);
        /// <summary>
        /// bFromObject chooses whether the ids are matched against From or To.
        /// </summary>
        IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<int> objectIds, IEnumerable<int> relations, bool bFromObject);
        IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<(int fromObjectId, int toObjectId)> objectsFromAndToIds);

        // Взять связь по ее идентификатору
        TblLinkObjects GetLinkByIdLink(int linkId);
        IEnumerable<TblLinkObjects> GetAllLinks();

        IEnumerable<TblLinkObjects> GetLinksByLinkIds(IEnumerable<int> linkIds);

        /// <summary>
        /// Keyed by link id, and each key holds every period of that link.
        /// </summary>
        Dictionary<int, TblLinkObjectsTime[]> GetLinksHistory(IEnumerable<int> links);

        // Взять все связи из БД
        IEnumerable<TblLinkObjectsTime> GetAllLinksHistory();

        void AddLinkObjectsTime(TblLinkObjectsTime linkObjectsTime);
        void AddLinkObjectsTime(IEnumerable<TblLinkObjectsTime> linkObjectsTime);

        // Установка признака удаления связи
        void UninstallLink(int idLink, DateTime timeUninstall);

        /// <summary>
        /// Sets one uninstall time on all of the given links.
        /// </summary>
        void UninstallLinks(List<int> linksIds, DateTime uninstallTime);

        /// <summary>
        /// Deletes the rows themselves instead of setting an uninstall time.
        /// </summary>
        void RemoveLinksForever(IEnumerable<int> linksIds);

        // Удятние периодов действия связи
        int RemoveLinkTimes(params LinkObjectTimeArgs[] times);

        void UpdateLinkHistory(LinkObjectUpdateArgs linkObjectUpdateArgs);
    }
}
