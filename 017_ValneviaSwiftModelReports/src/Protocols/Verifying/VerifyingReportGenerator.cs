/*
 * Builds the verification protocol PDF from the given report sections and writes it to a file path
 * obtained from the caller. The layout is created before the callback is asked for a path, and
 * nothing is written when the callback returns Ok as false.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using Valnevia.Swift.Model.Reports.Extensions;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO;
using QuestPDF.Fluent;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying;

public static class VerifyingReportGenerator {

  public static void Generate(
      HeaderData header,
      IReadOnlyList<ControlDeviceData> controlDevices,
      IReadOnlyList<FilmedCounterData> filmedCounters,
      MeterData? installedCounter,
      TransformatorVoltageData tranformatorVoltage,
      IReadOnlyList<TransformatorAmperageData> transformators,
      MeasuresData measures,
      FooterData footer,
      Func<(bool Ok, string OutPath)> outFilePathGenerator) {

    var document = VerifyingReportLayoutGenerator.CreatePdf(header, controlDevices, filmedCounters, installedCounter, tranformatorVoltage, transformators, measures, footer);

    var r = outFilePathGenerator();
    if (r.Ok) document.GeneratePdf(r.OutPath);
  }
}
