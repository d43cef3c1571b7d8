/*
 * String constants naming a folder of wiring diagrams, a folder of report templates, and the Word
 * (.docx) and Excel (.xlsx) template files looked up inside them.
 */
namespace Valnevia.Swift.Model.Reports
{
    internal static class Consts
    {
        public const string WiringDiagramsFolder = @"WiringDiagrams";
        public const string TemplatesFolder = @"Report templates";
        public const string VerifyingProtocolTemplateFileName = @"Протокол проверки.docx";
        public const string AdjustmentProtocolTemplateFileName = @"Протокол наладки.docx";
        public const string PowerQualityJournalsTemplate = @"Журналы ПКЭ.xlsx";
        public const string PowerQualityReportTemplate = @"Протокол испытаний электроэнергии.docx";
    }
}
