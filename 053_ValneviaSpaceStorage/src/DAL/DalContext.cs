/*
 * Holds in-memory lists of the table record types, one list per table, plus a counter that hands
 * out increasing ids; nothing here ties the lists to each other or to a database.
 */
using System.Collections.Generic;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage.DAL
{
    public class DalContext
    {
        public DalContext()
        {
        }

        private int _id;
        /// <summary>
        /// Interlocked.Increment gives concurrent callers distinct ids; the first call returns 1.
        /// </summary>
        public int NewId() => System.Threading.Interlocked.Increment(ref _id);

        public List<TblMeterings> Meterings { get; } = new List<TblMeterings>();

        public List<TblObjects> Objects { get; } = new List<TblObjects>();

        public List<TblLinkObjects> Links { get; } = new List<TblLinkObjects>();

        public List<TblProperties> Properties { get; } = new List<TblProperties>();

        public List<TblHistoryChangeProperties> HistoryChangeProperties { get; } = new List<TblHistoryChangeProperties>();

        public List<TblLinkObjectsTime> LinkObjectsTimes { get; } = new List<TblLinkObjectsTime>();

        public List<TblBlobs> Blobs { get; } = new List<TblBlobs>();
    }
}
