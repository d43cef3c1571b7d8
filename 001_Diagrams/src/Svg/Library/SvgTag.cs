/*
 * A tree of SVG elements, where each node holds a name, its attributes as one preformatted string,
 * and its children. Build serialises the tree into a MemoryStream. A node with an empty name is a
 * literal whose Props text is written as-is, which is how text content is stored.
 */
using System.Collections.Generic;
using System.IO;

namespace Diagrams.Svg.Library
{
    public class SvgTag
    {
        public List<SvgTag> Children { get; private set; } = new List<SvgTag>();

        private SvgTag()
        {
            Name = "";
            Props = "";
        }

        public SvgTag(string name, string props = "")
        {
            Name = name;
            Props = props;
        }

        public SvgTag(string name, SvgTag content, string props = "") : this(name, props)
        {
            this.Children = new List<SvgTag>(1) { content };
        }

        public string Name  { get; private set; }
        public string Props { get; private set; }
        public bool IsInline { get; private set; }

        internal static SvgTag Literal(string value)
        {
            return new SvgTag() { Props = value };
        }

        public bool IsTag
        {
            get { return Name != ""; }
        }

        public SvgTag Inline(bool inline)
        {
            IsInline = inline;
            return this;
        }

        public SvgTag AddChildren(List<SvgTag> tags)
        {
            this.Children.AddRange(tags);
            return this;
        }

        public SvgTag AddChild(SvgTag content)
        {
            this.Children.Add(content);
            return this;
        }

        public SvgTag AddChildIf(bool condition, SvgTag content)
        {
            if (condition)
                this.Children.Add(content);
            return this;
        }

        public SvgTag AddProps(string props)
        {
            Props += " " + props;
            return this;
        }

        public SvgTag AddProp(string prop, object value)
        {
            // Appends a space and name="value": AddProp("r", 20f) adds r="20". Values go through
            // their own ToString, so geometries and transforms write their accumulated strings.
            this.Props += $" {prop}=\"{value}\"";
            return this;
        }

        public SvgTag AddStyle(string style)
        {
            return this.AddProp("style", style);
        }

        public SvgTag AddTransform(SvgTransform transform)
        {
            return this.AddProp("transform", transform);
        }

        // ---------------------------------

        public MemoryStream Build()
        {
            var ms  = new MemoryStream();
            var sw  = new StreamWriter(ms);
            // AutoFlush pushes every write into the stream at once, so the stream holds the whole
            // document without a Flush call; the position is reset so the caller reads from the
            // start.
            sw.AutoFlush = true;
            Build(sw, indent: 0);
            ms.Position = 0;
            return ms;
        }

        void Build(StreamWriter sw, int indent = 0)
        {
            // A childless node becomes self-closing; Props already opens with a space from
            // AddProp, so a circle reads <circle  cx="0" .../>.
            if ( Children?.Count == 0)
            {
                Append (sw, $"<{Name} {Props}/>", indent);
            } else {
                Append(sw, $"<{Name} {Props}>", indent);
                foreach (var tag in Children)
                {
                    if ( tag.IsTag )
                        tag.Build(sw, indent + 1);
                    else
                        sw.Write (tag.Props);
                }
                Append (sw, $"</{Name}>", indent);
            }
        }

        // helpers ---------------

        void Append(StreamWriter sw, string value, int indent)
        {
            // Inline nodes skip the two-spaces-per-level indentation and the line break, so a
            // tspan stays next to the text before it.
            if ( IsInline)
                sw.Write(value);
            else
            {
                sw.Write(new string(' ', indent * 2));
                sw.WriteLine(value);
            }
        }
    }
}
