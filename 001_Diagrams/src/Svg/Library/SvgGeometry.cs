/*
 * Accumulates SVG path data as a string: each fluent call appends a command letter, upper case
 * when absolute, followed by its coordinates in invariant format. Polar helpers turn an angle in
 * degrees and a length into an x,y step rounded to digits decimals. InitArcFromCircle starts a new
 * path holding a circular arc between two angles and reports angles at its ends. Being a struct,
 * each call changes the instance it runs on and returns a copy, so callers keep using the returned
 * value.
 */
using System;
using System.Numerics;

namespace Diagrams.Svg.Library
{
    public struct SvgGeometry
    {
        const float DegToRad = MathF.PI / 180.0f;
        public const float RadToDeg = 180 / MathF.PI;
        const float Deg = 360.0f;

        // fields ---------------------------------
        string _path;
        /// <summary>
        /// Last command letter written, with its case; AddLineSegment compares against it to fold
        /// repeats into space-separated continuations.
        /// </summary>
        string  _prevCommand ;
        // init -----------------------------------
        public SvgGeometry()
        {
            _path    = "";
            _prevCommand ="";
        }

        // move ---------------------------------
        public SvgGeometry Move(Vector2? point = null, bool absolute = true)
        {
            var pt = point ?? Vector2.Zero;
            return this.AddLineSegment('m', PrintVector(pt), absolute);
        }

        public SvgGeometry MoveH(float x, bool absolute = true)
        {
            var o = new Vector2(x, 0);
            return AddLineSegment('m', PrintVector(o), absolute);
        }

        public SvgGeometry MoveV(float y, bool absolute = true)
        {
            var o = new Vector2(0f, y);
            return AddLineSegment('m', PrintVector(o), absolute);
        }

        public SvgGeometry Move(float angle, float length, int digits = 0, bool absolute = false)
        {
            // Relative by default, so the polar offset from Rotate is taken from the current
            // point.
            var position =  this.Rotate(angle, length, digits);
            return this.Move(position, absolute);
        }

        public SvgGeometry Move(float angle, float length, out Vector2 position, int digits = 0, bool absolute = false)
        {
            var p =  this.Rotate(angle, length, digits);
            // Returning the offset lets a caller step back with Line(-position), as the arrow tips
            // in SvgPaths do.
            position = p;
            return this.Move(p , absolute);
        }

        // path close ---------------------------------
        public SvgGeometry Close()
        {
            return AddLineSegment('z', "", false);
        }

        // line segment ---------------------------------
        public SvgGeometry Line(Vector2 point, bool absolute = false)
        {
            return AddLineSegment('l', PrintVector(point), absolute);
        }

        public SvgGeometry Line(float angle, float length, int digits = 0, bool absolute = false)
        {
            var p = this.Rotate(angle,  length, digits);
            return Line(p, absolute);
        }

        public SvgGeometry Horizontal(float x, bool absolute = false)
        {
            return AddLineSegment('h', FormattableString.Invariant($"{x}"), absolute);
        }

        public SvgGeometry Vertical(float y, bool absolute = false)
        {
            return AddLineSegment('v', FormattableString.Invariant($"{y}"), absolute);
        }

        // curve segment ---------------------------------
        public SvgGeometry Bezier(Vector2 position, Vector2 scp, Vector2 ecp, bool absolute = false)
        {
            return AddLineSegment('c', $"{PrintVector(scp)} {PrintVector(ecp)} {PrintVector(position)}", absolute);
        }

        public SvgGeometry BezierSmooth(Vector2 position, Vector2 ecp, bool absolute = false)
        {
            return AddLineSegment('s', PrintVector(ecp) + " " + PrintVector(position), absolute);
        }

        public SvgGeometry QuadBezier(Vector2 position, Vector2 cp, bool absolute = false)
        {
            return AddLineSegment('q', PrintVector(cp) + " " + PrintVector(position), absolute);
        }

        public SvgGeometry QuadBezierSmooth(Vector2 position, bool absolute = false)
        {
            return AddLineSegment('t', PrintVector(position), absolute);
        }

        // arc segment ---------------------------------
        public SvgGeometry EllipticalArc(Vector2 position, Vector2 ellipseSize, float axisRot, bool largeArc = false, bool sweepSign = false, bool absolute = false)
        {
            return AddLineSegment('a', FormattableString.Invariant($"{PrintVector(ellipseSize)} {axisRot} {PrintBool(largeArc)}{PrintBool(sweepSign)} {PrintVector(position)}"), absolute);
        }

        public SvgGeometry CircularArc(Vector2 position, float radius, bool largeArc = false, bool sweepSign = false, bool absolute = false)
        {
            // Example: position (10,0), radius 5, sweepSign true and relative writes "a5,5 0 01
            // 10,0", with the two flags side by side.
            return AddLineSegment('a', $"{PrintVector(new Vector2(radius , radius))} {0} {PrintBool(largeArc)}{PrintBool(sweepSign)} {PrintVector(position)}", absolute);
        }

        // arc ---------------------------------
        public SvgGeometry InitArcFromCircle(Vector2 origin, float radius, out (float start, float end) angles, float start = 0.0f, float end = 1.0f, int digits = 0, bool absolute = false)
        {
            // An end above the start sets the sweep flag, and a span over 180 degrees sets the
            // large-arc flag; start 45 with end 30 leaves both at 0.
            bool areaDirection = end-start >= 0;
            bool largeArc = MathF.Abs(end - start) > 180;
            bool sweepSign = areaDirection;

            // Rotate puts angle 0 on +Y; flipping Y moves it to the top of SVG's downward-Y
            // canvas, so angles grow clockwise from the top.
            var startPosition = FlipY(Rotate(start, radius, digits));
            var endPosition = FlipY(Rotate(end, radius, digits));

            // SVG omits an arc whose end point equals its start point, as happens with start 0 and
            // end 360. In that case each end is pushed D/(radius*(digits+1)) degrees apart, 0.25
            // degrees for radius 120 and digits 0, and the large-arc flag then leaves a near-full
            // circle.
            if (startPosition == endPosition)
            {
                const float D = 30;
                float offset = D / ( radius * (digits + 1));
                startPosition = Rotate(startPosition, offset, digits);
                endPosition = Rotate(endPosition, -offset, digits);
            }

            // End angles come from positions relative to the centre, before the shifts below:
            // start 45, end 30 and radius 120 give ends (85,-85) and (60,-104), hence angles
            // (-135, -120).
            angles = (GetNormal(startPosition, clockwise: !areaDirection,digits: 0),
                    GetNormal(endPosition, clockwise: !areaDirection, digits: 0));

            // A relative arc needs its end as an offset from the start, which is (-25,-19) in that
            // example.
            if (absolute)
                endPosition = origin + endPosition;
            else
                endPosition -= startPosition;
            startPosition += origin;

            // A new geometry is returned, so any path this instance already held is dropped; the
            // move to the start point is absolute.
            return new SvgGeometry()
                .Move(startPosition)
                .CircularArc(endPosition, radius, largeArc, sweepSign, absolute);
        }

        public SvgGeometry InitArcFromCircle(float radius, out (float start, float end) angles, float start = 0.0f, float end = 1.0f, int digits = 0, bool absolute = false)
        {
            return InitArcFromCircle(Vector2.Zero, radius, out angles, start, end, digits, absolute);
        }

        public static float Direction(bool direction)
        {
            return direction ? 1 : -1;
        }

        public static float Direction (float start, float end)
        {
            return (end-start >= 0) ? 1 : -1;
        }

        // internal ------------------------
        Vector2 FlipY(Vector2 v)
        {
            var result = v;
            result.Y = -v.Y;
            return result;
        }

        SvgGeometry AddLineSegment(char command, string value, bool absolute)
        {
            // Example: Move() then Line((5,5)) twice gives "M0,0l5,5 5,5". A move never folds,
            // because the check tests the lowercase command.
            string currentCommand = absolute ? command.ToString().ToUpper() : command.ToString();
            // A repeated command other than a move, or a line segment right after a move, is written
            // as a space-separated continuation because SVG treats the extra pairs as implicit lines.
            if  ( (currentCommand == _prevCommand && command != 'm') || (_prevCommand == "m" && currentCommand == "l") || (_prevCommand == "M" && currentCommand =="L"))
            {
                // The real command is kept even when only a space is written, so a third repeat
                // folds too.
                _prevCommand = currentCommand;
                currentCommand = " ";
            } else {
                _prevCommand = currentCommand;
            }
            _path += currentCommand + value;
            return this;
        }

        // (угол; r) -> x,y
        Vector2 Rotate(float angle = 0.0f, float force = 1f , int digits = 0)
        {
            // The angle runs from +Y toward +X: Rotate(30, 10, 0) gives (5, 9), since 10·sin 30° =
            // 5 and 10·cos 30° ≈ 8.66 rounds to 9.
            return new Vector2(
                    MathF.Round(force * MathF.Sin(angle * DegToRad),digits),
                    MathF.Round(force * MathF.Cos(angle * DegToRad),digits));
        }

        // поворот (вектор; угол)
        Vector2 Rotate(Vector2 v, float angle = 0.0f, int digits = 0)
        {
            var sin = MathF.Sin(angle *DegToRad);
            var cos = MathF.Cos(angle *DegToRad);

            // Turns v from +X toward +Y by angle degrees, rounding each component.
            return new Vector2(
                            MathF.Round(v.X * cos - v.Y * sin ,digits),
                            MathF.Round(v.X * sin + v.Y * cos, digits));
        }

        float GetAngle(Vector2 ep, Vector2? sp = null, int digits = 0 )
        {
            var vp = sp ?? Vector2.UnitY;
            return MathF.Round(MathF.Atan2(ep.Y - vp.Y , ep.X - vp.X) * RadToDeg);
        }

        float GetNormal(Vector2 ep, Vector2? sp = null, bool clockwise = false, int digits = 0)
        {
            var vp = sp ?? Vector2.Zero;
            var dir = Direction(clockwise);
            // Angle in degrees of (dx, -dy) from sp (the origin by default) to ep. Clockwise
            // negates both parts, which turns the result by 180 degrees: ep (85,-85) gives 45, or
            // -135 when clockwise.
            return MathF.Round(MathF.Atan2((ep.Y - vp.Y) * dir, (ep.X - vp.X) * -dir) * RadToDeg,digits);
        }

        // ---------------------------------

        string PrintVector(Vector2? vector2)
        {
            return vector2 is Vector2 v2 ? FormattableString.Invariant($"{v2.X},{v2.Y}") : "";
        }

        string PrintBool(bool flag)
        {
            return flag ? "1" : "0";
        }

        // free ---------------------------------

        public override string ToString()
        {
            return _path;
        }

        public static implicit operator string(SvgGeometry path)
        {
            return path.ToString();
        }
    }
}
