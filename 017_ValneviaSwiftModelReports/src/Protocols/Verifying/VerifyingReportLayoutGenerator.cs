/*
 * Lays out the verification protocol for an electricity metering unit as a QuestPDF document built
 * from the DTOs. CreatePdf is the entry point: it opens one page column and calls the Compose
 * methods in print order, giving each its own container item. All of these items except the
 * voltage transformer's are wrapped by PdfExporter.ApplySectionStyle. Most Compose methods build a
 * column with a heading or labelled fields followed by a table. Tables place cells in the order
 * they are added, so each column definition must match the number of cells added per row. The
 * methods share nothing except the container they write into.
 */
using Valnevia.Swift.Model.Reports.Mechanisms.PdfExporter;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO;
using Valnevia.Swift.Strings.Properties;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying
{
    internal static class VerifyingReportLayoutGenerator
    {
        /// <summary>
        /// Executor and Customer share one row, separated by a 5-point constant gap, and only the
        /// executor is scaled to fit. The centred title and five labelled fields follow, all using
        /// the same width argument of 170.
        /// </summary>
        public static void ComposeHeader(IContainer container, HeaderData header)
        {
            container.Column(col =>
            {
                col.Item().Row(row =>
                {
                    row.RelativeItem().ScaleToFit().AlignLeft().ComposeField("Исполнитель:", 70, header.Executor, "название и адрес организации");
                    row.ConstantItem(5);
                    row.RelativeItem().AlignRight().ComposeField("Заказчик:", 50, header.Customer, "название и адрес организации");
                });
                col.Item().Padding(18).AlignCenter().Text("Протокол\r\nпроверки узла учёта электрической энергии").SemiBold();

                col.Item().ComposeField("Наименование объекта, его номер", 170, header.ObjectName);
                col.Item().ComposeField("Наименование присоединения,\r\nего номер", 170, header.ConnectionName);
                col.Item().ComposeField("Монтажная организация", 170, header.AssemblyCompany, "наименование и адрес");
                col.Item().ComposeField("Цель испытаний, измерений", 170, header.TargetOfTesting, "приёмо-сдаточные, периодические, эксплуатационные, определительные, стендовые");
                col.Item().ComposeField("Климатические условия проведения испытаний, измерений", 170, header.ClimaticConditions, "температура, влажность, давление");
            });
        }

        /// <summary>
        /// Writes one header row and then one row per device. An empty list produces a table with
        /// only the header.
        /// </summary>
        public static void ComposeControlDevices(IContainer container, IReadOnlyList<ControlDeviceData> devices)
        {
            container.Column(col =>
            {
                col.Item().ComposeHeading("Результаты измерений");
                col.Item().Table(table =>
                {
                    // Eight equal columns, matching the eight header texts and the eight values
                    // per device. Adding a field means changing all three.
                    table.ColumnsDefinition(coldefs => coldefs.RelativeColumns(8));

                    table.Cells(Resources.IndexNumber, Resources.Name, Resources.Type, Resources.FactoryNumber, Resources.VerificationDate, Resources.MeasuringRange, Resources.Permissions, Resources.AllowableDeviation);

                    foreach (ControlDeviceData d in devices)
                        table.Cells(d.Num.ToString(), d.Name, d.Type, d.FactoryNumber, d.VerificationDate, d.Range, d.Permissions, d.AllowableDeviation);
                });
            });
        }

        /// <summary>
        /// Used for both removed and installed meters. Each row is a MeterData, with
        /// FilmedCounterData rows treated as removed.
        /// </summary>
        public static void ComposeMeter(IContainer container, IReadOnlyList<MeterData> meters)
        {
            container.Column(col =>
            {
                // The first entry decides whether the whole table is headed as removed or
                // installed, so an empty list is headed as removed and a mixed list gets one
                // heading for all rows.
                bool installed = meters.Count > 0 && meters[0] is not FilmedCounterData;
                col.Item().ComposeHeading("Информация о " + (installed ? "установленном" : "снятом") + " счётчике");
                col.Item().Table(table =>
                {
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumn(1f);
                        coldefs.RelativeColumn(2f);
                        coldefs.RelativeColumns(8);
                    });

                    // The two header rows cover ten columns. Each cell marked true stands over one
                    // column, AccuracyClass sits over the A and R cells and EnergyReadings over
                    // the A+, A−, R+ and R− cells below them, for a total of 1+1+2+1+4+1 = 10.
                    table.Cell(2, Resources.MeterType, true);
                    table.Cell(2, Resources.FactoryNumber + " и\r\n" + Resources.YearOfManufacture, true);
                    table.Cell(2, Resources.AccuracyClass);
                    // The time column heading follows the same first-entry rule as the section
                    // heading.
                    table.Cell(2, installed ? Resources.MeterOnTime : Resources.MeterOffTime, true);

                    table.Cell(4, Resources.EnergyReadings);

                    table.Cell(2, Resources.VerificationDate, true);

                    table.Cell("A");
                    table.Cell("R");
                    table.Cell(Resources.APlusA);
                    table.Cell(Resources.AMinusA);
                    table.Cell(Resources.RPlusTable);
                    table.Cell(Resources.RMinusTable);

                    // Ten values per meter fill the ten columns. The time value is chosen per row
                    // by type, so in a mixed list a row can show an on-time under an off-time
                    // heading, or the reverse.
                    foreach (MeterData d in meters)
                        table.Cells(d.DeviceCode, d.SerialNumberAndYear, d.AccuracyClassA, d.AccuracyClassR, d is FilmedCounterData filmed ? filmed.OffTime : d.OnTime, d.APlus, d.AMinus, d.RPlus, d.RMinus, d.DateOfVerification);
                });
            });
        }

        public static void ComposeTransformatorVoltage(IContainer container, TransformatorVoltageData transformator)
        {
            // Prints one bold labelled field instead of a table. CreatePdf passes it an item
            // without the section style.
            container.DefaultTextStyle(TextStyle.Default.Bold()).ComposeField(Resources.VoltageTransformator, 180, transformator.TransformatorDescription, Resources.VoltageTransformatorHint);
        }

        public static void ComposeTransformatorAmperage(IContainer container, IReadOnlyList<TransformatorAmperageData> transformators)
        {
            container.Column(col =>
            {
                col.Item().ComposeHeading(Resources.FilmedMeterInfo);
                col.Item().Table(table =>
                {
                    // Seven equal columns for the seven header texts and the seven values per
                    // transformer. The load resistance heading appends the ohm unit after a space.
                    table.ColumnsDefinition(coldefs => coldefs.RelativeColumns(7));

                    table.Cells(Resources.MountingSymbol, Resources.Type, Resources.FactoryNumber, Resources.AccuracyClass, Resources.TransformationCoef, $"{Resources.LoadResistance} {Resources.Ohm}", Resources.VerificationDate);

                    foreach (TransformatorAmperageData d in transformators)
                        table.Cells(d.Symbol, d.Type, d.FactoryNumber, d.AccuracyClass, d.TransformKoef, d.LoadResistance, d.VerificationDate);
                });
            });
        }

        public static void ComposeMeasures(IContainer container, MeasuresData measures)
        {
            container.Column(col =>
            {
                col.Item().ComposeHeading(Resources.MeasurementResult);
                col.Item().Table(table =>
                {
                    // Nine columns: a double-weight first column for the vector diagram and eight
                    // more for the measured values.
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumn(2f);
                        coldefs.RelativeColumns(8, 1);
                    });

                    table.Cell(Resources.VectorDiagram);
                    // The title spans the eight value columns and leaves the first column for the
                    // diagram label.
                    table.Cell(8, Resources.MeterMeasuredValues);

                    // The diagram cell spans the four rows below it, the header row plus phases A,
                    // B and C, so each of those rows supplies only eight cells. A null
                    // VectorDiagram shows the error text instead. The cell style is applied by
                    // hand because the cell is created directly in order to set its span.
                    PdfExporter.ApplyCellStyle(table.Cell().RowSpan(4)).ShowEither(measures.VectorDiagram != null, c => c.Svg(measures.VectorDiagram!), c => c.AlignCenter().AlignMiddle().Text(Resources.Error));

                    table.Cells(Resources.Phase, Resources.IWithUnit, Resources.AngleDeg, Resources.CosFi, Resources.ULine, Resources.UPhaseWithUnit, Resources.LinearVoltage, Resources.UlinWithUnit);
                    // Each phase row pairs its current, angle and cosine with its own phase
                    // voltage and the line voltage starting at that phase; for example, phase A is
                    // paired with Uab.
                    table.Cells("A", measures.IA, measures.AngleAB, measures.CosA, Resources.Ua, measures.UA, Resources.Uab, measures.UAB);
                    table.Cells("B", measures.IB, measures.AngleBC, measures.CosB, Resources.Ub, measures.UB, Resources.Ubc, measures.UBC);
                    table.Cells("C", measures.IC, measures.AngleCA, measures.CosC, Resources.Uc, measures.UC, Resources.Uca, measures.UCA);
                });
            });
        }

        public static void ComposeConclusion(IContainer container, FooterData footer)
        {
            container.Column(col =>
            {
                col.Item().Row(row =>
                {
                    row.RelativeItem().ComposeMarkField("Чередование фаз напряжения:", 160, "прямое", "обратное", hint: "нужное подчеркнуть");
                    // This empty item keeps the phase rotation field in the left half of the row.
                    row.RelativeItem();
                });

                col.Item().PaddingBottom(1, Unit.Centimetre).Text(text =>
                {
                    text.Span("Сопротивление изоляции вторичных цепей тока и напряжение проверено мегометром 1000 В в течение 1 минуты  и составляет: ");
                    text.Span(footer.IsolationResistance);
                    // IsMatchTT decides which of the two phrases the helper marks, between the
                    // resistance value and the underlined requirement text.
                    text.ComposeMarkInlineField("что соответствует", "не соответствует", footer.IsMatchTT);
                    text.Span($"техническим требованиям {footer.TestProtocol}.").Underline();
                });

                col.Item().AlignCenter().Text("Схема подключения счётчика").Bold();
                // The wiring diagram is centred at a fixed width of 10 cm. GetWiringDiagram is
                // called each time this section is composed.
                col.Item().AlignCenter().Width(10, Unit.Centimetre).ShowEither(true, c => c.Image(footer.GetWiringDiagram()), c => c.Text(Resources.Error));

                col.Item().Text("ЗАКЛЮЧЕНИЕ: " + footer.Conclusion);

                col.Item().Text("Проверку произвели:").Bold();

                // Position and name are joined with a space. A null part becomes an empty string
                // in the concatenation, so with both null only the space is printed.
                col.Item().ComposeSign("Руководитель бригады измерений и испытаний", width: 150, text: footer.BragadierPosition + " " + footer.BragadierName);
                col.Item().ComposeSign("Член бригады", width: 150, text: footer.WorkerPosition + " " + footer.WorkerName);

                // TestingDate reads the clock when this line runs.
                col.Item().Text("Дата проведения измерений и испытаний: " + footer.TestingDate);

                col.Item().ComposeSign("Начальник ЭТЛ               М.П.", width: 150, text: footer.ChiefName);

            });
        }

        /// <summary>
        /// Sections are stacked on one page column in the printed order. Removed meters come first
        /// and the installed meter, when there is one, is wrapped in a one-item list so both go
        /// through ComposeMeter.
        /// </summary>
        public static Document CreatePdf(HeaderData header, IReadOnlyList<ControlDeviceData> controlDevices, IReadOnlyList<FilmedCounterData> filmedCounters, MeterData installedCounter, TransformatorVoltageData tranformatorVoltage, IReadOnlyList<TransformatorAmperageData> transformators, MeasuresData measures, FooterData footer)
        {
            return Document.Create(container =>
            {
                container.InsertPage().Column(pageColumn =>
                {
                    ComposeHeader(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), header);
                    ComposeControlDevices(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), controlDevices);
                    // filmedCounters is accepted as IReadOnlyList<MeterData> through interface
                    // covariance. Its FilmedCounterData entries, or an empty list, make this the
                    // removed-meter section.
                    ComposeMeter(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), filmedCounters);
                    // No installed-meter section is printed when installedCounter is null.
                    if (installedCounter != null)
                        ComposeMeter(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), new List<MeterData>() { installedCounter });
                    // The only section added without ApplySectionStyle.
                    ComposeTransformatorVoltage(pageColumn.Item(), tranformatorVoltage);
                    ComposeTransformatorAmperage(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), transformators);
                    ComposeMeasures(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), measures);
                    ComposeConclusion(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), footer);
                });
            });
        }
    }
}
