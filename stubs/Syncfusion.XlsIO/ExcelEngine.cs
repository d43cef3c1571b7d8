// Stand-in for XlsIO's engine, workbook, worksheet and range (the library is not served): the
// members the legacy reports of 017 call, over ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    /// <summary>Owns the workbooks it opens; disposing it closes those still open.</summary>
    public sealed class ExcelEngine : IDisposable
    {
        private readonly Application _excel = new Application();

        public IApplication Excel => _excel;

        public void Dispose()
        {
            foreach (var workbook in _excel.Opened.ToArray())
                workbook.Close();
        }

        private sealed class Application : IApplication, IWorkbooks
        {
            internal readonly List<Workbook> Opened = new List<Workbook>();

            public IWorkbooks Workbooks => this;

            public IWorkbook Open(Stream stream)
            {
                // ClosedXML reads the source again when saving, so it gets its own copy of the data
                // and the caller may close the stream once this returns.
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                var workbook = new Workbook(new XLWorkbook(copy), Opened);
                Opened.Add(workbook);
                return workbook;
            }
        }
    }

    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        ITemplateMarkersProcessor CreateTemplateMarkersProcessor();
        void SaveAs(string fileName);
        void Close();
    }

    public interface IWorksheets : IEnumerable<IWorksheet>
    {
    }

    public interface IWorksheet
    {
        /// <summary>The whole sheet; its indexer gives a range by address ("$A$4:$E100").</summary>
        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[string address] { get; }
        IConditionalFormats ConditionalFormats { get; }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly List<Workbook> _owner;
        internal readonly List<ConditionalFormat> ConditionalFormats = new List<ConditionalFormat>();

        internal Workbook(XLWorkbook book, List<Workbook> owner)
        {
            Book = book;
            _owner = owner;
        }

        internal XLWorkbook Book { get; private set; }

        public IWorksheets Worksheets => this;

        public ITemplateMarkersProcessor CreateTemplateMarkersProcessor() => new TemplateMarkersProcessor(Book);

        public void SaveAs(string fileName)
        {
            // Conditions are written once they are complete, when the file is saved.
            foreach (var format in ConditionalFormats)
                format.WriteTo();
            ConditionalFormats.Clear();
            Book.SaveAs(fileName);
        }

        public void Close()
        {
            Book?.Dispose();
            Book = null;
            _owner.Remove(this);
        }

        public IEnumerator<IWorksheet> GetEnumerator() =>
            Book.Worksheets.Select(w => (IWorksheet)new Range(this, w.AsRange())).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class Range : IWorksheet, IRange, IConditionalFormats
    {
        private readonly Workbook _workbook;
        private readonly IXLRange _range;

        internal Range(Workbook workbook, IXLRange range)
        {
            _workbook = workbook;
            _range = range;
        }

        IRange IWorksheet.Range => this;

        public IRange this[string address] => new Range(_workbook, _range.Worksheet.Range(address.Replace("$", "")));

        public IConditionalFormats ConditionalFormats => this;

        public IConditionalFormat AddCondition()
        {
            var format = new ConditionalFormat(_range);
            _workbook.ConditionalFormats.Add(format);
            return format;
        }
    }
}
