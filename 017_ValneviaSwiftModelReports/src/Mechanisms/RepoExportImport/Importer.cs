/*
 * Reads a TData back from the first worksheet of an .xlsx file laid out as ExcelExporter writes
 * it. Header cells in row 1 must match the factory's titles exactly and in order; otherwise an
 * exception naming the file, the expected headers and the actual headers is thrown. After that,
 * every used row from row 2 down is read as display text across those columns, blank rows are
 * dropped, and the factory parses the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnevia.Swift.Model.Models;
using Syncfusion.XlsIO;

namespace Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;

public static class Importer<TData> where TData : IGenericModel, new()
{
    public static TData ImportModel(string pathToFile, ExportFactory<TData> factory)
    {
        using ExcelEngine excelEngine = new ExcelEngine();
        using FileStream fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.Read);
        var excelWorkbook = excelEngine.Excel.Workbooks.Open(fileStream);
        var worksheet = excelWorkbook.Worksheets[0];
        var headers = ReadHeaders(worksheet);
        if (!headers.SequenceEqual(factory.Titles))
        {
            throw new Exception(
                $"При попытке импорта файла '{pathToFile}' предполагаемого типа '{factory.FirstSheetName}' не совпали заголовки. " +
                $"Ожидание: '{GetString(factory.Titles)}'. Реальность: '{GetString(headers)}'");
        }

            var notFilterRows = ReadRows(worksheet, headers.Count);
        
        return factory.Parse(notFilterRows);
    }

    private static IReadOnlyList<string> ReadHeaders(IWorksheet worksheet)
    {
        var headers = new List<string>();
        var index = 1;
        while (true)
        {
            // Scanning stops at the first empty cell, so a gap in the header row cuts the list
            // short and the title check then fails.
            var value = worksheet.Range[1, index++].DisplayText;
            if (string.IsNullOrEmpty(value))
                break;
            headers.Add(value);
        }

        return headers;
    }
    
    private static IReadOnlyList<Row> ReadRows(IWorksheet worksheet, int columnsCount)
    {
        var rows = new List<Row>();
        for (int i = 2; i <= worksheet.UsedRange.LastRow; i++)
        {
            var values = new string[columnsCount];
            for (int j = 1; j <= columnsCount; j++)
            {
                var value = worksheet.Range[i, j].DisplayText;
                values[j - 1] = value;
            }

            // A row is skipped when each of its cells is empty or whitespace, so blank lines
            // inside the used range never reach Parse.
            if (!IsLyingRow(values))
                rows.Add(new Row(values));
        }

        return rows;
    }

    private static string GetString(IEnumerable<string> values)
    {
        return string.Join(",", values);
    }
    private static bool IsLyingRow(string[] cells) => cells.All(x => string.IsNullOrEmpty(x) || string.IsNullOrWhiteSpace(x));
}
