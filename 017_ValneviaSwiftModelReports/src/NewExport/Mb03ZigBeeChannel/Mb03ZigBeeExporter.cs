/*
 * Writes ZigBee network records, or network-environment records, to an Excel file that has a
 * single sheet, using `ExcelClosedXmlGenerator`.
 */
using Valnevia.Swift.Model.Objects.Channels.Mb03ZigBeeModels;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Configuration.Mb03ZigBeeChannel.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using System;
using System.Collections.Generic;
using System.Threading;


namespace Valnevia.Swift.Model.Reports.NewExport.Mb03ZigBeeChannel;

public static class Mb03ZigBeeExporter
{
    /// <summary>
    /// The records are passed to `NetworksSheet` exactly as given, and the cancellation token goes
    /// to the generator.
    /// </summary>
    public static void ExportNetworks
    (
        IReadOnlyList<Mb03ZigBeeNetworkRecord> records, string fileName,
        CancellationToken cancelToken, IProgress<double> progress)
    {
        ExcelClosedXmlGenerator.Generate(
            [new NetworksSheet(records)],
            fileName: fileName,
            cancelToken: cancelToken
        );
    }

    /// <summary>
    /// Works like `ExportNetworks`, but wraps the environment records in `NetworkEnvironmentSheet`.
    /// </summary>
    public static void ExportNetworkEnvironments
    (
        IReadOnlyList<Mb03ZigBeeNetworkEnvironmentRecord> records, string fileName,
        CancellationToken cancelToken, IProgress<double> progress)
    {
        ExcelClosedXmlGenerator.Generate(
            [new NetworkEnvironmentSheet(records)],
            fileName: fileName,
            cancelToken: cancelToken
        );
    }
}
