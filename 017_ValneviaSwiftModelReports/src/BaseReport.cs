/*
 * Loads an Excel template from the "Report templates" folder under the folder given by
 * Utils.GetAssemblyFolder. It returns the opened workbook together with the engine that owns it.
 */
using System.IO;

namespace Valnevia.Swift.Model.Reports {
    public static class BaseReport {
        public const string TemplatesFolder = "Report templates";

        /// <summary>
        /// The caller must keep the returned engine alive while using the workbook and dispose it
        /// afterwards, as UspdLogReport does with a using block.
        /// </summary>
        public static Syncfusion.XlsIO.ExcelEngine LoadTemplate(string templateName, out Syncfusion.XlsIO.IWorkbook workbook) {
            var engine = new Syncfusion.XlsIO.ExcelEngine();
            var app = engine.Excel;
            using (var fsIn = new FileStream(Path.Combine(Utils.GetAssemblyFolder(), TemplatesFolder, templateName), FileMode.Open, FileAccess.Read, FileShare.Read)) {
                workbook = app.Workbooks.Open(fsIn);
            }
            return engine;
        }
    }
}
