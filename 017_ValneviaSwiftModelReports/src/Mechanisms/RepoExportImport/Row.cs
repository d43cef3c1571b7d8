/*
 * Read-only cell strings of one sheet row; index j maps to sheet column j + 1 on export and
 * import.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;

public class Row
{
    public Row(IReadOnlyList<string> cellsValues)
    {
        Values = cellsValues;
    }
    private IReadOnlyList<string> Values { get; }

    public string this[int i] => Values[i];
    public int ColumnCount => Values.Count;
}
