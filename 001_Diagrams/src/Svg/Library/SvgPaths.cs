/*
 * Builds the arrow and axis outlines of the vector diagram as SvgGeometry paths drawn around the
 * origin, using polar steps whose angle 0 points along +Y.
 */
using System.Numerics;

namespace Diagrams.Svg.Library
{
    public static class SvgPaths
    {
        public static SvgGeometry AxisArrow(float length, float tipAngle, float tipLength)
        {
            SvgGeometry path = new SvgGeometry();
            path = path.Move();
            path = path.Vertical(-length);
            // With length 100, tip angle 30 and tip length 10 the path is "M0,0v-100m5,9 -5,-9
            // -5,9". That is a shaft up to (0,-100), then barbs drawn by stepping out, coming back
            // with -pos, and stepping out mirrored.
            path = path.Move(tipAngle, tipLength, out var pos);
            path = path.Line(-pos);
            return path.Line(new Vector2( -pos.X , pos.Y));
        }

        public static SvgGeometry AxisOfVectorDiagram (float length)
        {
            SvgGeometry path = new SvgGeometry();
            path = path.MoveH(-length);
            path = path.Horizontal(length, true);
            path = path.MoveV(-length);
            path = path.Vertical(0.0f, true);
            // For length 100 the step is (87,50), so the two lines run from that point to the
            // centre and then on to (-87,50).
            path = path.Move(60f, length, out var pos);
            path = path.Line(new Vector2(-pos.X, -pos.Y));
            return path.Line(new Vector2(-pos.X, pos.Y));
        }

        public static SvgGeometry ArcArrow(float radius, float start, float end, float tipAngle, float tipLength, float tipRotation = 0.0f, int digits = 0)
        {
            var path = new SvgGeometry();
            // main arc

            path = path.InitArcFromCircle(radius, out var angles, start, end, digits);

            path = path.Move(angles.end + tipAngle - tipRotation * SvgGeometry.Direction(start, end) + 180, tipLength, out var pos);
            path = path.Line(-pos);
            return path.Line(angles.end - tipAngle - tipRotation * SvgGeometry.Direction(start, end) + 180, tipLength);

        }

    }
}
