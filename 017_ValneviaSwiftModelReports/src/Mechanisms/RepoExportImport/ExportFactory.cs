/*
 * Abstract per-type contract for spreadsheet round trips: sheet name, header titles, converting a
 * value to rows and rows back, legends, and merging two values.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport
{
    public abstract class ExportFactory<TData>
    {
        public abstract string FirstSheetName { get; }
        public abstract IReadOnlyList<string> Titles { get; }

        public abstract IEnumerable<Row> GetRows(TData genericList);

        public abstract IEnumerable<Legend> GetLegends();

        public abstract TData Parse(IReadOnlyList<Row> rows);

        public abstract TData Merge(TData original, TData other);
    }
}
