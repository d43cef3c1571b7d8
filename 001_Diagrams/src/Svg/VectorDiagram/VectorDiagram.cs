using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Diagrams.Svg.Library;

namespace Diagrams.Svg.VectorDiagram
{
	/// <summary>
	/// Generates SVG visualization of a three-phase vector diagram for voltage and current measurements.
	/// </summary>
	public static class VectorDiagram
	{
		/// <summary>
		/// The constant names do not match the hex values, so the diagram colors follow the
		/// strings, not the names.
		/// </summary>
		private const string Red = "#da2";
		private const string Green = "#282";
		private const string Gold = "#d13";
		private const string Purple = "#f0f";
		private const string DarkGray = "#777";
		private const string LightGray = "#ccc";
		private const float ArrowLength = 100f;
		private const float ArrowTipAngle = 30f;
		private const float ArrowTipLength = 10f;

		/// <summary>
		/// Generates an SVG visualization of a three-phase vector diagram.
		/// </summary>
		/// <param name="ua">Rotation angle of the phase A voltage arrow (in degrees)</param>
		/// <param name="ub">Rotation angle of the phase B voltage arrow (in degrees)</param>
		/// <param name="uc">Rotation angle of the phase C voltage arrow (in degrees)</param>
		/// <param name="uaf">Relative length of the phase A voltage arrow (fraction of the full arrow length)</param>
		/// <param name="ubf">Relative length of the phase B voltage arrow (fraction of the full arrow length)</param>
		/// <param name="ucf">Relative length of the phase C voltage arrow (fraction of the full arrow length)</param>
		/// <param name="ia">Rotation angle of the phase A current arrow (in degrees)</param>
		/// <param name="ib">Rotation angle of the phase B current arrow (in degrees)</param>
		/// <param name="ic">Rotation angle of the phase C current arrow (in degrees)</param>
		/// <param name="iaf">Relative length of the phase A current arrow (fraction of the full arrow length)</param>
		/// <param name="ibf">Relative length of the phase B current arrow (fraction of the full arrow length)</param>
		/// <param name="icf">Relative length of the phase C current arrow (fraction of the full arrow length)</param>
		/// <param name="spa">Rotation angle of the gray axis arrow (in degrees)</param>
		/// <param name="withArcArrow">If <c>true</c>, adds an arc arrow to the diagram</param>
		/// <param name="size">Size of the SVG diagram (in pixels)</param>
		/// <returns>A <see cref="MemoryStream"/> containing the SVG diagram data</returns>
		public static MemoryStream DrawDiagramm (double ua, double ub, double uc,
												 double uaf, double ubf, double ucf,
												 double ia, double ib, double ic,
												 double iaf, double ibf, double icf,
												 double spa, bool withArcArrow, int size = 240)
		{
			var uaAngle = (float)ua;
			var ubAngle = (float)ub;
			var ucAngle = (float)uc;
			// Fractions are scaled to a 100-unit full length, so 0.5 becomes a 50-unit arrow,
			// matching ArrowLength.
			var uaLength = (float)uaf * ArrowLength;
			var ubLength = (float)ubf * ArrowLength;
			var ucLength = (float)ucf * ArrowLength;
			var iaAngle = (float)ia;
			var ibAngle = (float)ib;
			var icAngle = (float)ic;
			var iaLength = (float)iaf * ArrowLength;
			var ibLength = (float)ibf * ArrowLength;
			var icLength = (float)icf * ArrowLength;
			var axisAngle = (float)spa;

			//use decimal point instead comma
			var cachedCultureInfo = CultureInfo.CurrentCulture;
			// Attributes such as sizes are built with default ToString, so the invariant culture
			// keeps "1.5" from becoming "1,5".
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

			// svg style
			const string style = "* { fill:none; stroke:#ccc; stroke-width:1; }\r\ntext, tspan { stroke:none; }\r\ntspan { baseline-shift:sub; fill:inherit; }";
			// Integer division: a size of 240 gives a viewBox from -120 to 120 centered on the
			// origin, and an odd size drops the half pixel.
			var viewBox  = new Vector4(-size / 2, -size / 2, size, size);

			//generate svg
			var svg  = KnownSvgTags.Svg(new Vector2(size / 2, size / 2), viewBox);
			// Child order is drawing order, so the grid and circles come first and the arrows are
			// painted over them.
			var children = new List<SvgTag>(12)
			{
					KnownSvgTags.Style(style),
					KnownSvgTags.Path(SvgPaths.AxisOfVectorDiagram(size / 2 - 5)),
					KnownSvgTags.Circle(Vector2.Zero, size / 2.4f),
					KnownSvgTags.Circle(Vector2.Zero, size / 3),
					KnownSvgTags.Circle(Vector2.Zero, size / 12),
					LabeledArrow(uaLength, "U", "a", uaAngle, VectorDiagram.Red, 13f),
					LabeledArrow(ubLength, "U", "b", ubAngle, VectorDiagram.Green),
					LabeledArrow(ucLength, "U", "c", ucAngle, VectorDiagram.Gold, -13f),
					LabeledArrow(iaLength, "I", "a", iaAngle, VectorDiagram.Red),
					LabeledArrow(ibLength, "I", "b", ibAngle, VectorDiagram.Green),
					LabeledArrow(icLength, "I", "c", icAngle, VectorDiagram.Gold),
					KnownSvgTags.Path(SvgPaths.AxisArrow(80f, ArrowTipAngle, ArrowTipLength)).AddStyle("stroke:#777").AddTransform(new SvgTransform().Rotate(axisAngle + 90, null))
			};
			// Everything that formats numbers must run before the culture is restored, so Build()
			// stays inside this section.
			MemoryStream result = svg.AddChildren(children)
				.AddChildIf (withArcArrow, KnownSvgTags.Path(SvgPaths.ArcArrow(120f, 45f, 30, 30, 10)).AddStyle("stroke:#f0f"))
				.Build();
			// Restored only on normal return; an exception above leaves the thread on the
			// invariant culture.
			CultureInfo.CurrentCulture = cachedCultureInfo;
			return result;
		}

		/// <summary>
		/// Creates a labeled arrow with a label and SVG path.
		/// </summary>
		/// <param name="length">The length of the arrow line.</param>
		/// <param name="bigChar">The big character of the label.</param>
		/// <param name="smallChar">The small character of the label.</param>
		/// <param name="rotation">The rotation angle of the arrow.</param>
		/// <param name="color">The color of the arrow.</param>
		/// <param name="labelOffset">The offset of the arrow label.</param>
		/// <returns>An <see cref="SvgTag"/> containing the labeled arrow with specified styling.</returns>
		public static SvgTag LabeledArrow(float length, string bigChar, string smallChar, float rotation, string color, float labelOffset = 0f)
		{
			// The arrow is drawn straight up from the origin, and the enclosing group's rotation
			// turns it into place.
			var pathArrow = KnownSvgTags.Path(SvgPaths.AxisArrow(length, ArrowTipAngle, ArrowTipLength)).AddStyle("stroke:" + color);

			// SVG-Label dynamic
			var label = KnownSvgTags.Text(bigChar).AddStyle("fill:" + color)
				.AddChild(KnownSvgTags.Span(smallChar)).
				AddTransform(new SvgTransform().Translate(new Vector2(labelOffset, -length - 8f)).Rotate(-rotation).Translate(new Vector2(-7f, 4f)));

			// The rotation uses the SVG convention, where positive angles turn clockwise on
			// screen.
			var gr = KnownSvgTags.Group().AddTransform(new SvgTransform().Rotate(rotation));
			return gr.AddChildren(new List<SvgTag>(2) { pathArrow, label });
		}
	}
}
