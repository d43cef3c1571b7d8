// Stand-in for XlsIO's template markers (the library is not served): fills "%Variable.Property"
// markers in the cells of every sheet with the values of the variables added, over ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    /// <summary>What becomes of a marker whose variable (or property) is not known.</summary>
    public enum UnknownVariableAction
    {
        /// <summary>The marker text stays in the cell.</summary>
        Leave,
        /// <summary>The marker is removed.</summary>
        ReplaceBlank,
    }

    public interface ITemplateMarkersProcessor
    {
        void AddVariable(string name, object value);
        void ApplyMarkers(UnknownVariableAction action);
    }

    /// <summary>
    /// A cell holding only a marker gets the typed value (number, date, text); a marker inside other
    /// text is replaced by the value's text. A marker that reaches a collection fills the marker's
    /// column downward, one item a row from the marker's row, each cell taking the marker cell's
    /// style; the rest of the marker's path is read from each item.
    /// </summary>
    internal sealed class TemplateMarkersProcessor : ITemplateMarkersProcessor
    {
        private static readonly Regex Marker = new Regex(@"%([A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)");
        private static readonly object Unknown = new object();

        private readonly XLWorkbook _book;
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        internal TemplateMarkersProcessor(XLWorkbook book)
        {
            _book = book;
        }

        public void AddVariable(string name, object value) => _variables[name] = value;

        public void ApplyMarkers(UnknownVariableAction action)
        {
            foreach (var sheet in _book.Worksheets)
            {
                var cells = sheet.CellsUsed(c => !c.HasFormula && c.DataType == XLDataType.Text && c.GetString().Contains('%'))
                    .Select(c => (Cell: c, Text: c.GetString())).ToList();
                foreach (var (cell, text) in cells)
                {
                    // A cell already overwritten by a collection above it is not a marker any more.
                    if (cell.GetString() == text)
                        Apply(cell, text, action);
                }
            }
        }

        private void Apply(IXLCell cell, string text, UnknownVariableAction action)
        {
            var matches = Marker.Matches(text);
            if (matches.Count == 0)
                return;
            if (matches.Count == 1 && matches[0].Value == text.Trim())
            {
                var path = matches[0].Groups[1].Value.Split('.');
                var value = Resolve(path, out var rest);
                if (value == Unknown)
                {
                    if (action == UnknownVariableAction.ReplaceBlank)
                        cell.Clear(XLClearOptions.Contents);
                }
                else if (value is IEnumerable items && value is not string)
                    FillDown(cell, items, rest, action);
                else
                    cell.Value = ToCellValue(value);
                return;
            }
            cell.Value = Marker.Replace(text, m =>
            {
                var value = Resolve(m.Groups[1].Value.Split('.'), out _);
                if (value == Unknown)
                    return action == UnknownVariableAction.Leave ? m.Value : string.Empty;
                return value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value?.ToString();
            });
        }

        private static void FillDown(IXLCell cell, IEnumerable items, string[] path, UnknownVariableAction action)
        {
            var sheet = cell.Worksheet;
            int row = cell.Address.RowNumber, column = cell.Address.ColumnNumber, i = 0;
            var style = cell.Style;
            cell.Clear(XLClearOptions.Contents);
            foreach (var item in items)
            {
                var target = sheet.Cell(row + i++, column);
                target.Style = style;
                var value = Read(item, path, 0);
                if (value != Unknown)
                    target.Value = ToCellValue(value);
                else if (action == UnknownVariableAction.Leave)
                    target.Value = "%" + string.Join(".", path);
            }
        }

        /// <summary>
        /// The value the path names, or <see cref="Unknown"/>; at the first collection met the rest of
        /// the path is handed back to be read from each item.
        /// </summary>
        private object Resolve(string[] path, out string[] rest)
        {
            rest = Array.Empty<string>();
            if (!_variables.TryGetValue(path[0], out var value))
                return Unknown;
            for (int i = 1; i < path.Length; i++)
            {
                if (value is IEnumerable && value is not string)
                {
                    rest = path.Skip(i).ToArray();
                    return value;
                }
                value = Read(value, path, i, i + 1);
                if (value == Unknown)
                    return Unknown;
            }
            return value;
        }

        private static object Read(object value, string[] path, int from, int to = -1)
        {
            for (int i = from; i < (to < 0 ? path.Length : to); i++)
            {
                if (value == null)
                    return null;
                var type = value.GetType();
                var property = type.GetProperty(path[i], BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    value = property.GetValue(value);
                    continue;
                }
                var field = type.GetField(path[i], BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    return Unknown;
                value = field.GetValue(value);
            }
            return value;
        }

        private static XLCellValue ToCellValue(object value) => value switch
        {
            null => Blank.Value,
            string s => s,
            bool b => b,
            DateTime d => d,
            DateTimeOffset o => o.DateTime,
            TimeSpan t => t,
            double d when double.IsNaN(d) || double.IsInfinity(d) => XLError.DivisionByZero,
            float f when float.IsNaN(f) || float.IsInfinity(f) => XLError.DivisionByZero,
            byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal =>
                Convert.ToDouble(value, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
    }
}
