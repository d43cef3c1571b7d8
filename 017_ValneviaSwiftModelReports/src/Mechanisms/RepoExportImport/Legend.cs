/*
 * A legend name and its description lines, written by the exporter as one legend-sheet column with
 * the name on top.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;

public class Legend
{
    public Legend( string name, IReadOnlyList<string> enumDescriptions)
    {
        Name = name;
        Descriptions = enumDescriptions;
    }

    public string Name { get; }
    public IReadOnlyList<string> Descriptions { get; }
}
