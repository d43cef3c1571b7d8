/*
 * Describes one table for ExcelClosedXmlGenerator: a title, headers and string rows.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable
{
    public interface ISheet
    {
        string Name { get; }
        /// <summary>
        /// Cut to Excel's 31-character limit; '/' becomes '-'.
        /// </summary>
        string SheetName => Name.Substring(0, System.Math.Min(31, Name.Length)).Replace("/", "-");
        IReadOnlyList<string> Headers { get; }
        IEnumerable<IEnumerable<string>> GetRows();
    }
}
