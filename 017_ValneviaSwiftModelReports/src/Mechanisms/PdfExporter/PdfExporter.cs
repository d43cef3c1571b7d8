/*
 * Static QuestPDF helpers that give report pages a shared look: a default text style, styles for
 * sections and table cells, and composers for a heading, a labelled underlined field, a signature
 * line and a choice between two options with the selected one underlined. Each composer fills the
 * container it is given, so the caller picks the slot (a column item or a cell) and these methods
 * decide the layout inside it.
 */
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;

namespace Valnevia.Swift.Model.Reports.Mechanisms.PdfExporter;

public static class PdfExporter
{
    /// <summary>
    /// Eleven-point Calibri with line height 1, built once and shared through the static getter.
    /// </summary>
    public static TextStyle DefaultTextStyle { get; } = TextStyle.Default
        .FontSize(11)
        .FontFamily("Calibri")
        .LineHeight(1);

    /// <summary>
    /// ShowEntire keeps the whole section on one page instead of splitting it, and the 10-point
    /// vertical padding separates it from neighbouring sections.
    /// </summary>
    public static IContainer ApplySectionStyle(IContainer container) =>
        container
            .ShowEntire()
            .PaddingVertical(10, Unit.Point);

    public static IContainer ApplyCellStyle(IContainer container) =>
        container
            .Border(1, Unit.Point)
            .Padding(2, Unit.Point)
            .AlignMiddle()
            .AlignCenter();

    public static void ComposeHeading(IContainer container, string heading)
    {
        container.PaddingTop(5, Unit.Point)
            .PaddingBottom(10, Unit.Point)
            .AlignCenter()
            .Text(text => { text.Span(heading).Bold(); });
    }

    public static void ComposeField(IContainer container, string name, int nameSize, string value,
        string hint = "")
    {
        container.Row(row =>
        {
            // The label sits in a fixed column nameSize points wide, so fields composed with the
            // same nameSize line their values up; the value column takes the remaining width.
            row.ConstantItem(nameSize, Unit.Point).Text(name);

            row.RelativeItem(1).Column(col =>
            {
                col.Item()
                    .BorderBottom(1, Unit.Point)
                    .Text(value + " ");
                col.Item()
                    .ShowIf(hint != "")
                    .Text(text => { text.Span("(" + hint + ")").Superscript(); });
            });
        });
    }

    public static void ComposeSign(IContainer container, string name, int nameSize, string value)
    {
        container.Row(row =>
        {
            row.ConstantItem(nameSize, Unit.Point).Text(name);

            row.RelativeItem(1).Column(col =>
            {
                // The upper row draws two underlined blanks in a 4 : 1.2 width ratio, holding the
                // value and a slash; the lower row puts superscript captions for position, full
                // name and signature under them in a 2 : 2 : 0.8 ratio.
                col.Item().Row(c =>
                {
                    c.RelativeItem(4.0f)
                        .BorderBottom(1, Unit.Point)
                        .Text(value);
                    c.RelativeItem(1.2f)
                        .BorderBottom(1, Unit.Point)
                        .Text("/");
                });

                col.Item().Row(d =>
                {
                    d.RelativeItem(2.0f)
                        .Text(text => { text.Span(" (должность").Superscript(); });
                    d.RelativeItem(2.0f)
                        .Text(text => { text.Span("ФИО").Superscript(); });
                    d.RelativeItem(0.8f)
                        .AlignMiddle()
                        .Text(text => { text.Span("подпись) ").Superscript(); });
                });
            });
        });
    }

    public static void ComposeMarkField(
        IContainer container,
        string name, int nameSize,
        string option1, string option2,
        bool isFirst = true, string hint = "нужное подчеркнуть")
    {
        container.Row(row =>
        {
            row.ConstantItem(nameSize, Unit.Point).Text(name);

            row.RelativeItem(1).Column(col =>
            {
                col.Item()
                    .Text(text =>
                    {
                        // Exactly one option is underlined: isFirst true underlines option1 and
                        // false underlines option2, and both share one pair of parentheses split
                        // by a slash.
                        text.Span("(" + option1 + " ").Underline(isFirst);
                        text.Span("/");
                        text.Span(" " + option2 + ")").Underline(!isFirst);
                    });

                col.Item()
                    .ShowIf(hint != "")
                    .AlignCenter()
                    .Text(text => { text.Span("(" + hint + ")").Superscript(); });
            });
        });
    }

    public static void ComposeMarkInlineField(
        TextDescriptor text,
        string option1,
        string option2,
        bool isFirst = true)
    {
        // Uses the same marking as ComposeMarkField, but appends it to an existing text run
        // without parentheses or a hint, so it can sit inside a sentence.
        text.Span(" " + option1 + " ").Underline(isFirst);
        text.Span("/");
        text.Span(" " + option2 + " ").Underline(!isFirst);
    }
}
