/*
 * Opens Excel report templates stored in a "Report templates" folder under the application
 * directory, using Syncfusion XlsIO.
 */
using Valnevia.Swift.Model.Helpers;
using Syncfusion.XlsIO;
using System;
using System.Buffers.Binary;
using System.IO;


namespace Valnevia.Swift.Model.Reports.Mechanisms.ExcelTemplate;

internal static class BaseReport
{
    /// <summary>
    /// The folder path is built on first access and then reused.
    /// </summary>
    internal static Lazy<string> TemplateFolderPath { get; } = new Lazy<string>(() =>
        Path.Combine(PathHelper.PathToAppDirectory.Value, "Report templates"));
    /// <summary>
    /// The caller gets the engine that owns `workbook` and must keep it alive while using the
    /// workbook.
    /// </summary>
    internal static ExcelEngine LoadTemplate(string templateName, out IWorkbook workbook)
    {
       var excelEngine = new ExcelEngine();
       var application = excelEngine.Excel;

        // `FileShare.Read` lets other readers open the same template at the same time.
        using(var template = new FileStream(Path.Combine(TemplateFolderPath.Value, templateName),
                           FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            workbook = application.Workbooks.Open(template);
            return excelEngine;
        }
    }
}
