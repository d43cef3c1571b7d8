// Stand-in for XlsIO's conditional formats (the library is not served): a formula condition with a
// fill colour, written as a ClosedXML conditional format.
using System.Drawing;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelCFType
    {
        /// <summary>The format applies where the formula, relative to the range's first cell, is true.</summary>
        Formula,
    }

    public interface IConditionalFormats
    {
        IConditionalFormat AddCondition();
    }

    public interface IConditionalFormat
    {
        ExcelCFType FormatType { get; set; }
        string FirstFormula { get; set; }
        Color BackColorRGB { get; set; }
    }

    internal sealed class ConditionalFormat : IConditionalFormat
    {
        private readonly IXLRange _range;

        internal ConditionalFormat(IXLRange range)
        {
            _range = range;
        }

        public ExcelCFType FormatType { get; set; }
        public string FirstFormula { get; set; }
        public Color BackColorRGB { get; set; }

        internal void WriteTo()
        {
            _range.AddConditionalFormat().WhenIsTrue(FirstFormula).Fill.SetBackgroundColor(XLColor.FromColor(BackColorRGB));
        }
    }
}
