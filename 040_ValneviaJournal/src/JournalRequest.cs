using System.Collections.Generic;
using Valnevia.Data;
using Valnevia.Journal.Reader;

namespace Valnevia.Journal {
    /// <summary>
    /// What IJournalReader is asked for: conditions on record fields, the sort order and one page.
    /// </summary>
    public record JournalRequest(
        IReadOnlyList<(FieldType Field, FilterType Type, string Value)> Filters,
        FieldType SortField,
        SortType Sort,
        SkipPagination Pagination);

    /// <summary>
    /// The page of records that matched a request, and how many matched in all.
    /// </summary>
    public record JournalReadResult(IReadOnlyList<PutRecord> Records, int TotalCount);
}
