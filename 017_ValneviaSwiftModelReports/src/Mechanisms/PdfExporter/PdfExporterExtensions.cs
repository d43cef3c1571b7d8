/*
 * Fluent helpers on top of QuestPDF for page setup, SVG drawing, conditional layout and tables.
 * The table helpers add cells one after another, so the declared column count alone decides where
 * each row ends. Most cell helpers go through `Cell`, which applies `ApplyCellStyle` and then
 * picks how to render the value by its runtime type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuestPDF.Elements.Table;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using SkiaSharp;
using Svg.Skia;


namespace Valnevia.Swift.Model.Reports.Mechanisms.PdfExporter;

public static class PdfExporterExtensions
{
    /// <summary>
    /// Margins are read in the order top, left, right, bottom, and missing values are filled from
    /// earlier ones. For example, `[2]` sets every side to 2, `[2,1]` gives top 2, left 1, right 1,
    /// bottom 2, and `[2,1,3]` gives right 3 with bottom still 2. An empty array throws at
    /// `margins[0]`.
    /// </summary>
    public static IContainer InsertPage(this IDocumentContainer container, PageSize? size = null, float[] margins = null, Unit unit = Unit.Centimetre)
    {
        size ??= PageSizes.A4.Portrait();
        margins ??= [1];

        float marginTop = margins[0];
        float marginLeft = margins.Length > 1 ? margins[1] : marginTop;
        float marginRight = margins.Length > 2 ? margins[2] : marginLeft;
        float marginBot = margins.Length > 3 ? margins[3] : marginTop;

        // This is assigned inside the page callback, and the content container of the new page is
        // returned.
        IContainer content = null;

        container.Page(page =>
        {
            page.DefaultTextStyle(PdfExporter.DefaultTextStyle);
            page.Size(size);
            page.MarginTop(marginTop, unit);
            page.MarginLeft(marginLeft, unit);
            page.MarginRight(marginRight, unit);
            page.MarginBottom(marginBot, unit);

            content = page.Content();
        });

        return content;
    }

    /// <summary>
    /// If the SVG has no picture, the element is sized 100 by 100 and the canvas draws nothing.
    /// `ScaleToFit` shrinks the element to the available space.
    /// </summary>
    public static void Svg(this IContainer container, SKSvg svg)
    {
        container.AlignCenter().AlignMiddle().ScaleToFit()
            .Width(svg.Picture?.CullRect.Width ?? 100)
            .Height(svg.Picture?.CullRect.Height ?? 100)
            .Canvas((canvas, space) =>
            {
                if (svg.Picture != null)
                    canvas.DrawPicture(svg.Picture);
            });
    }

    public static void ShowEither(this IContainer container, bool condition, Action<IContainer> layoutWhenTrue, Action<IContainer> layoutWhenFalse)
    {
        if (condition)
            layoutWhenTrue(container);
        else
            layoutWhenFalse(container);
    }



    /// <summary>
    /// Adds `count` columns of equal relative width, so the space is shared evenly.
    /// </summary>
    public static void RelativeColumns(this TableColumnsDefinitionDescriptor tcols, int count, float width = 1f)
    {
        for (int i = 0; i < count ; i++)
        {
            tcols.RelativeColumn(width);
        }
    }

    //sets columns to specified widths
    public static void RelativeColumns(this TableColumnsDefinitionDescriptor tcols, params float[] widths)
    {
        foreach (var col in widths)
        {
            tcols.RelativeColumn(col);
        }
    }

    /// <summary>
    /// Every column gets relative width 1, so the columns split the table width equally.
    /// </summary>
    public static void Columns(this TableDescriptor table, int columnsCount)
    {
        table.ColumnsDefinition(coldefs =>
        {
            coldefs.RelativeColumns(columnsCount);
        });
    }

    /// <summary>
    /// Strings and the listed numeric types are rendered as text, with numbers formatted by string
    /// interpolation. A `Stream` is rendered as an image. Any other value, including null, bool or
    /// DateTime, leaves the styled cell empty.
    /// </summary>
    public static void Content(this IContainer container, object content)
    {
        switch (content)
        {
            case string s:
                container.Text(s);
                break;

            case double or float or int or char or long or decimal:
                container.Text($"{content}");
                break;

            case Stream stream:
                container.Image(stream);
                break;
                
            default:
                break;
        }
    }

    public static void Cell(this TableDescriptor table, object content)
    {
        table.Cell().ApplyCellStyle().Content(content); 
    }
    public static void Cell(this TableDescriptor table, uint colspan, object content)
    {
        table.Cell().ColumnSpan(colspan).ApplyCellStyle().Content(content); 
    }
    /// <summary>
    /// The unused bool only separates this row-span overload from the column-span one with the same
    /// leading parameters. Because the overload without optional parameters wins a tie, callers
    /// must pass the bool explicitly to reach this one.
    /// </summary>
    public static void Cell(this TableDescriptor table, uint rowspan, object content, bool _= true)
    {
        table.Cell().RowSpan(rowspan).ApplyCellStyle().Content(content); 
    }
    public static void Cell(this TableDescriptor table, uint colspan, uint rowspan, object content)
    {
        table.Cell().RowSpan(rowspan).ColumnSpan(colspan).ApplyCellStyle().Content(content); 
    }

    /// <summary>
    /// Each argument fills exactly one cell, so pass a multiple of the column count to fill
    /// complete rows.
    /// </summary>
    public static void Cells(this TableDescriptor table, params object[] contents)
    {
        foreach (var c in contents)
        {
            table.Cell(c);
        }
    }
    /// <summary>
    /// The same column span and row span are applied to every cell in the sequence.
    /// </summary>
    public static void Cells(this TableDescriptor table, IEnumerable<object> contents, uint colspan = 1, uint rowspan = 1)
    {
        foreach (var c in contents)
        {
            table.Cell(colspan, rowspan, c);
        }
    }

    /// <summary>
    /// `fill` is called with the indices 0 to `count`-1, in order.
    /// </summary>
    public static void Cells(this TableDescriptor table, int count, Func<int, object> fill)
    {
        for (int i = 0; i < count; i++)
        {
            table.Cell(fill(i));
        }
    }

    /// <summary>
    /// The inner sequences are flattened into one run of cells. They line up as rows only if each
    /// one has as many items as the table has columns.
    /// </summary>
    public static void Cells(this TableDescriptor table, IEnumerable<IEnumerable<object>> dataInRows)
    {
        foreach (var row in dataInRows)
        {
            foreach (var cell in row)
            {
                table.Cell(cell);
            }
        }
    }

    public static void Cells<T>(this TableDescriptor table, IEnumerable<T> data, Func<T, IEnumerable<object>> fill)
    {
        foreach (var rowItem in data)
        {
            var content = fill(rowItem);
            // An `IEnumerable<object>` converts by identity to the sequence overload, so each item
            // becomes a 1×1 cell and is not wrapped as one params element.
            table.Cells(content);
        }
    }

    /// <summary>
    /// The callback receives a fresh cell with no style applied, so it must do its own styling and
    /// content.
    /// </summary>
    public static void Cells<T>(this TableDescriptor table, IEnumerable<T> rowData, Action<ITableCellContainer, object> fill)
    {
        foreach (var data in rowData)
        {
            fill(table.Cell(), data);
        }
    }

    /// <summary>
    /// The table is placed as a single item inside a column, and its equal-width columns are
    /// defined before `filler` adds any cells.
    /// </summary>
    public static void Table(this IContainer container, int columns, Action<TableDescriptor> filler)
    {
        container.Column(col =>
        {
            col.Item().Table(table =>
            {
                table.Columns(columns);
                filler(table);
            });

        });
    }
    public static void Table(this IContainer container, int columns, params object[] data)
    {
        container.Column(col =>
        {
            col.Item().Table(table =>
            {
                table.Columns(columns);
                // `data` binds to the params overload in its normal form, so each element becomes
                // one cell in row order.
                table.Cells(data);
            });

        });
    }
}
