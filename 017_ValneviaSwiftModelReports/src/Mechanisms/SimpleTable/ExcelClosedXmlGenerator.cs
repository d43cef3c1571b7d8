/*
 * Builds an .xlsx file with ClosedXML, one worksheet per ISheet, each laid out as a titled table.
 * Row 1 holds the sheet name merged across the header columns, row 2 stays empty, row 3 holds the
 * styled headers, data starts at row 4, and the top three rows are frozen. When a match value is
 * given, any data row holding a cell equal to it is painted pink. GetRows is enumerated several
 * times per sheet, so it must yield the same rows each time.
 */
using ClosedXML.Excel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable
{
    public static class ExcelClosedXmlGenerator
    {
        public static void Generate(
            IReadOnlyList<ISheet> sheets,
            string fileName,
            CancellationToken? cancellationToken = null,
            string matchValueForPaintRow = null
        )
        {
            var book = new XLWorkbook();
            foreach (var sheet in sheets)
            {
                var worksheet = book.Worksheets.Add(sheet.SheetName);
                SetTitle(worksheet, sheet.Name, sheet.Headers.Count);
                SetColumnHeaders(worksheet, sheet.Headers);
                SetTableData(worksheet, sheet.GetRows(), sheet.Headers.Count);
                SetRowsColor(worksheet, sheet.GetRows().ToList().Count, sheet.Headers.Count ,matchValueForPaintRow);
                worksheet.Columns().AdjustToContents();
            }

            // Cancellation is checked once, after all sheets are built and just before saving, so
            // a cancelled call writes no file.
            cancellationToken?.ThrowIfCancellationRequested();
            book.SaveAs(fileName);
        }

        private static void SetTitle(IXLWorksheet worksheet, string name, int headersCount)
        {
            worksheet
                .Cell(1, 1)
                .SetValue(name)
                .Style.Font.SetFontSize(15);
            worksheet.Range(1, 1, 1, headersCount)
                .Merge()
                .Style.Border.SetBottomBorder(XLBorderStyleValues.Medium)
                .Border.SetBottomBorderColor(XLColor.BlueGray)
                .Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            worksheet.SheetView.FreezeRows(3);
        }

        private static void SetColumnHeaders(IXLWorksheet worksheet, IReadOnlyList<string> headers)
        {
            worksheet.Range(3, 1, 3, headers.Count)
                .Style
                .Border.SetBottomBorder(XLBorderStyleValues.Thin)
                .Font.SetFontColor(XLColor.White)
                .Fill.SetBackgroundColor(XLColor.FromTheme(XLThemeColor.Accent3));
            for (var i = 1; i < headers.Count + 1; i++)
                worksheet
                    .Cell(3, i)
                    .SetValue(headers[i -1]);
        }

        private static void SetTableData(IXLWorksheet worksheet, IEnumerable<IEnumerable<string>> rows, int columnsCount)
        {
            worksheet.Cell(4, 1).InsertData(rows);
            // The styled range runs one row past the data: with 3 rows, data fills rows 4 to 6 but
            // the green fill covers rows 4 to 7.
            worksheet
                .Range(4, 1, rows.ToList().Count+4, columnsCount)
                .Style
                .Border.SetInsideBorder(XLBorderStyleValues.Medium)
                .Border.SetInsideBorderColor(XLColor.White)
                .Fill.SetBackgroundColor(XLColor.TeaGreen);
        }

        private static void SetRowsColor(IXLWorksheet worksheet, int lastRow, int lastColumn, string matchValueForPaintRow)
        {
            if (matchValueForPaintRow is null) return;
            foreach (var cell in worksheet.Range(4, 1, lastRow + 4 ,lastColumn).Cells())
            {
                // A match anywhere in a row repaints all header columns of that row, so several
                // matches in one row just paint it again.
                if (!cell.Value.Equals(matchValueForPaintRow)) continue;
                worksheet.Range(cell.Address.RowNumber, 1,cell.Address.RowNumber, lastColumn)
                    .Style.Fill.SetBackgroundColor(XLColor.LightPink);
            }
        }
    }
}
