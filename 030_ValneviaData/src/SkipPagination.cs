/*
 * Describes a row window as an offset and a count, with a shared instance meaning every row from
 * zero, and turns one-based page numbers into offsets.
 */
using System.Text.Json.Serialization;

namespace Valnevia.Data
{
    public record SkipPagination
    {
        public static readonly SkipPagination AllRows = new(int.MaxValue);

        public SkipPagination(int take) : this(0, take)
        {
        }

        [JsonConstructor]
        public SkipPagination(int skip, int take) =>
            (Skip, Take) = (skip, take);

        [JsonIgnore]
        public bool IsAllRows => Skip == AllRows.Skip && Take == AllRows.Take;

        public int Skip { get; init; }

        public int Take { get; init; }

        /// <summary>
        /// Page 3 of size 10 gives Skip 20, Take 10.
        /// </summary>
        public static SkipPagination FromPage(int pageSize, int pageNumber) =>
            new((pageNumber - 1) * pageSize, pageSize);
    }
}
