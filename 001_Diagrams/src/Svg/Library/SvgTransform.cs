/*
 * Accumulates an SVG transform attribute value, appending name(args) per call with
 * invariant-formatted numbers and no separator, e.g. "translate(0,-108)rotate(-30)". Each call
 * changes this struct and returns a copy, so chains on new SvgTransform() carry the whole list.
 */
using System.Numerics;

namespace Diagrams.Svg.Library
{
    public struct SvgTransform
    {
        string _transforms;

        public SvgTransform()
        {
            _transforms = "";
        }

        public SvgTransform Rotate(float angle, Vector2? origin = null)
        {
            // A given origin adds extra rotate arguments: Rotate(30, (5,6)) gives
            // "rotate(30,5,6)", and without an origin it gives "rotate(30)".
            return AddTransform("rotate", FormattableString.Invariant($"{angle}") + (origin.HasValue ? "," : "") + PrintVector(origin));
        }

        public SvgTransform Translate(Vector2 offset)
        {
            return AddTransform("translate", PrintVector(offset));
        }

        // -------------------------

        SvgTransform AddTransform(string name, string value)
        {
            this._transforms += name +"("+value+")";
            return this;
        }

        // -------------------------

        string PrintVector(Vector2? vector2)
        {
            return vector2 is Vector2 v2 ? FormattableString.Invariant($"{v2.X},{v2.Y}") : "";
        }

        // -------------------------

        public override string ToString()
        {
            return this._transforms;
        }

        public static implicit operator string(SvgTransform transform)
        {
            return transform.ToString();
        }
    }
}
