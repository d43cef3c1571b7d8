/*
 * Writes one value of TData to an .xlsx workbook with two sheets, using an ExportFactory for
 * layout and content. The first sheet gets the factory's titles as a bold, light-yellow header row
 * and one text row per factory row beneath it. The second sheet, named from resources, holds each
 * legend as its own column. Importer<TData> reads the first sheet back with the same layout, so
 * the row and column offsets here must stay in step with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnevia.Swift.Strings.Properties;
using Syncfusion.XlsIO;

namespace Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;

public static class ExcelExporter<TData>
{
    private const ExcelKnownColors HeadBackColor = ExcelKnownColors.Light_yellow;
    
    public static void Export(string filePath, TData entityToExport, ExportFactory<TData> factory)
    {
        using ExcelEngine excelEngine = new ExcelEngine();
        IApplication excel = excelEngine.Excel;
        excel.DefaultVersion = ExcelVersion.Excel2007;
        IWorkbook workbook = excel.Workbooks.Create(2);
        var firstSheet = workbook.Worksheets[0];
        firstSheet.Name = factory.FirstSheetName;

        WriteTitles(firstSheet, factory.Titles);
        // Rows are materialised once; row i lands on sheet row 2 + i and cell j on column 1 + j,
        // so the first data row sits directly under the titles at row 2, column A.
        var rows = factory.GetRows(entityToExport).ToArray();
        for (int i = 0; i < rows.Length; i++)
        {
            var cellsValue = rows[i];
            for (int j = 0; j < cellsValue.ColumnCount; j++)
            {
                firstSheet.Range[2 + i, 1 + j].Text = cellsValue[j];
            }
        }

        // Only the title columns are autofitted; cells of a row longer than Titles are still
        // written but keep the default width.
        for (int i = 1; i <= factory.Titles.Count ; i++)
        {
            firstSheet.AutofitColumn(i);
        }

        var legendWorkSheet = workbook.Worksheets[1];
        legendWorkSheet.Name = Resources.Legend;
        CreateLegends(legendWorkSheet, factory.GetLegends().ToArray());
        using FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        workbook.SaveAs(fileStream);
    }

    private static void WriteTitles(
        IWorksheet workSheet,
        IReadOnlyList<string> titles
    )
    {
        for (int i = 0; i < titles.Count; i++)
        {
            workSheet.Range[1, 1 + i].Text = titles[i];
            workSheet.Range[1, 1 + i].CellStyle.ColorIndex = HeadBackColor;
            workSheet.Range[1, 1 + i].CellStyle.Font.Bold = true;
        }
    }

    private static void CreateLegends(IWorksheet workSheet, Legend[] legends)
    {
        int index = 1;
        foreach (var legend in legends)
        {
            WriteLegendAsVerticalLine(workSheet, index, legend);
            index++;
        }
    }
    
    private static void WriteLegendAsVerticalLine(IWorksheet workSheet, int columnIndex, Legend legend)
    {
        workSheet.Range[1, columnIndex].Text = legend.Name;
        workSheet.Range[1, columnIndex].CellStyle.ColorIndex = HeadBackColor;
        workSheet.Range[1, columnIndex].CellStyle.Font.Bold = true;
        for (int i = 0; i < legend.Descriptions.Count; i++)
        {
            workSheet.Range[2 + i, columnIndex].Text = legend.Descriptions[i];
        }
    }
}
