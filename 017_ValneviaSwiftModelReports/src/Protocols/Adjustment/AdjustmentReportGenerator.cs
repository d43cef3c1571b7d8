/*
 * Builds an adjustment protocol PDF for one meter: each report section comes from a DataFactory or
 * ThresholdsDataFactory call, and the caller's header, transformer list and footer pass through
 * unchanged to AdjustmentReportLayoutGenerator.CreatePdf. The output path is resolved only after
 * the document exists.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.Protocols.Adjustment.DTO;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using QuestPDF.Fluent;
using Svg.Skia;
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Protocols.Adjustment;

public static class AdjustmentReportGenerator
{
    public static void Generate(
            SwiftCore core,
            ClassicMeterDevice meter,
            HeaderData header,
            SKSvg vectorDiagram,
            IReadOnlyList<TransformatorAmperageData> transformators,
            FooterData footer,
            Lazy<(bool, string)> outFilePathGenerator)
    {
        // Arguments are evaluated left to right; core goes only to the tariff and display
        // sections, and vectorDiagram only to the measures section.
        var document = AdjustmentReportLayoutGenerator.CreatePdf(header, Factories.DataFactory.GetMeterData(meter),
                        Factories.DataFactory.GetTimeData(meter), Factories.DataFactory.GetElectricityMeteringData(meter),
                        Factories.DataFactory.GetVerifyingData(meter), Factories.DataFactory.GetInterfacesData(meter),
                        Factories.DataFactory.GetGsmData(meter), Factories.DataFactory.GetTariffData(core, meter),
                        Factories.DataFactory.GetDisplayConfigData(core, meter), Factories.ThresholdsDataFactory.GetThresholdsData(meter),
                        Factories.ThresholdsDataFactory.GetThresholdsSpodesData(meter), Factories.DataFactory.GetPowerManagementRelaysData(meter),
                        Factories.DataFactory.GetPowerManagementThresholdsData(meter), Factories.DataFactory.GetMeasuresData(meter, vectorDiagram),
                        Factories.DataFactory.GetEnergyData(meter), Factories.DataFactory.GetDiagnosticsData(meter), transformators, footer);

        // The Lazy runs the path generator on first read; a false flag means the built document is
        // dropped and nothing is written or thrown.
        var (success, filePath) = outFilePathGenerator.Value;
        if (success)
        {
            document.GeneratePdf(filePath);
        }
    }
}
