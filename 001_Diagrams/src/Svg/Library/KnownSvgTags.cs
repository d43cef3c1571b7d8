/*
 * Factory helpers that each return a new SvgTag for one SVG element. Attributes are set through
 * AddProp, so each is written as a name="value" pair. Text content goes into a literal child,
 * which SvgTag.Build writes raw inside the element.
 */
using System.Numerics;

namespace Diagrams.Svg.Library
{
    internal static class KnownSvgTags
    {
        public static SvgTag Path(SvgGeometry path)
        {
            return new SvgTag("path").AddProp("d", path);
        }

        public static SvgTag Circle(Vector2 origin, float radius)
        {
            return new SvgTag("circle").AddProp("cx", origin.X).AddProp("cy", origin.Y).AddProp("r", radius);
        }

        //- text ---------------------------------

        public static SvgTag String(string value)
        {
            return SvgTag.Literal(value);
        }

        public static SvgTag Text(string text)
        {
            var tag = new SvgTag("text");
            // A null text leaves the element childless, so Build writes it as a self-closing tag.
            if (text != null)
                tag.AddChild(String(text));
            return tag;
        }

        public static SvgTag Span(string text)
        {
            // Marked inline so Build adds no indentation or line break around the tspan, which
            // keeps it beside the text it follows.
            return new SvgTag("tspan", String(text)).Inline(inline: true);
        }

        // ---------------------------------

        public static SvgTag Group()
        {
            return new SvgTag("g");
        }

        public static SvgTag Svg(Vector2 size, Vector4 viewBox)
        {
            return new SvgTag("svg")
                .AddProp("width", size.X)
                .AddProp("height", size.Y)
                .AddProp("viewBox", $"{viewBox.X} {viewBox.Y} {viewBox.Z} {viewBox.W}");
        }

        public static SvgTag Style(string style)
        {
            return new SvgTag("style").AddChild(String(style));
        }
    }
}
