/*
 * Flattens the daily statistics profile records of every given meter into one array, pairing each
 * record with its meter's serial number, and writes that array as a single sheet to an Excel file.
 * Enumeration and row building finish before the generator is called.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Export.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Export.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Export
{
    public static class DailyStatisticsProfileExporter
    {
        public static void Export(IEnumerable<ClassicMeterDevice> meters, string fileName, CancellationToken cancelToken, IProgress<double> progress)
        {


            // SelectMany carries each record together with its owner's serial number, so rows from
            // several meters stay distinguishable in one sheet; ToArray materialises all rows up
            // front.
            var records = meters.SelectMany(x => x.PowerQuality.DailyStatisticsProfile.Records.Select(r => (r, x.Common.SerialNumber.Value)))
                          .Select(x => DailyStatisticsRecordViewModel.Of(x.r, x.Value))
                          .ToArray();


            // The cancellation token is passed on to the generator, so cancelling there stops the
            // write rather than the record collection above.
            ExcelClosedXmlGenerator.Generate(
                    [new DailyStatisticsProfileSheet(records)],
                    fileName, cancelToken, null);



        }
    }
}
