/*
 * Tests for the SVG phasor diagram writer and for the phasor and apparent-power calculators in
 * Diagrams. Each calculator takes an IMeasure array and recomputes when a measure's Value changes.
 * It raises Calculated, and it is expected to stop following the measures once disposed.
 */
using System.ComponentModel;
using System.Globalization;
using System.Numerics;
using System.Xml.Linq;
using Diagrams;
using Diagrams.Svg.Library;
using Diagrams.Svg.VectorDiagram;
using Xunit;

namespace Base.Tests;

public class DiagramsTests
{
    [Fact]
    public void DrawDiagramm_WritesOneRotatedArrowPerPhaseInInvariantNumbers()
    {
        // The test switches to ru-RU, whose decimal separator is a comma, so "rotate(30.5)" shows
        // that numbers are written in invariant form. The finally block restores the thread's
        // culture.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            using var ms = VectorDiagram.DrawDiagramm(0, 120, 240, 1, 0.5, 0.75, 30.5, 150, 270, 0.5, 1, 0.8, 10, withArcArrow: true);
            var svg = XDocument.Load(ms).Root!;
            Assert.Equal("svg", svg.Name.LocalName);
            Assert.Equal("-120 -120 240 240", (string)svg.Attribute("viewBox"));
            var groups = svg.Elements("g").ToList();
            // One g element is written per phase, in order Ua, Ub, Uc, Ia, Ib, Ic, each rotated by
            // its angle.
            Assert.Equal(new[] { "rotate(0)", "rotate(120)", "rotate(240)", "rotate(30.5)", "rotate(150)", "rotate(270)" },
                groups.Select(g => (string)g.Attribute("transform")));
            // arrow length follows the fraction: Ub at 0.5 is 50 units long, Ic at 0.8 is 80
            Assert.StartsWith("M0,0v-50", (string)groups[1].Element("path")!.Attribute("d"));
            Assert.StartsWith("M0,0v-80", (string)groups[5].Element("path")!.Attribute("d"));
            Assert.Equal("Ic", groups[5].Element("text")!.Value.Trim());
            // With withArcArrow set, a magenta (#f0f) path is added at the root. The next
            // assertion checks that drawing left the culture unchanged.
            Assert.Contains(svg.Elements("path"), p => (string)p.Attribute("style") == "stroke:#f0f");
            Assert.Equal("ru-RU", CultureInfo.CurrentCulture.Name);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void DrawDiagramm_LeavesOutTheArcWithoutWrongOrder()
    {
        // With withArcArrow false, no magenta path is written.
        using var ms = VectorDiagram.DrawDiagramm(0, 120, 240, 1, 1, 1, 0, 120, 240, 1, 1, 1, 0, withArcArrow: false);
        Assert.DoesNotContain(XDocument.Load(ms).Root!.Elements("path"), p => (string)p.Attribute("style") == "stroke:#f0f");
    }

    [Fact]
    public void SvgGeometry_AbsoluteArcEndsAtOriginPlusPoint_AndASecondMoveStaysAMove()
    {
        // Around (100,100) with radius 10, angle 0 is straight up at (100,90), and 90 degrees ends
        // right of the centre at (110,100). The flags 0 1 mean a small arc drawn with positive
        // sweep.
        Assert.Equal("M100,90A10,10 0 01 110,100", new SvgGeometry().InitArcFromCircle(new Vector2(100, 100), 10, out _, 0, 90, absolute: true).ToString());
        // The second move is written as its own M command. Had it been merged as a second pair
        // after the first M, SVG would read it as a line.
        Assert.Equal("M1,2M5,0", new SvgGeometry().Move(new Vector2(1, 2)).MoveH(5).ToString());
    }

    static Measure M(MeasureType t, double v) => new(t) { Value = v };

    [Fact]
    public void PhasorCalculator_FollowsMeasureChanges()
    {
        var ia = M(MeasureType.Ia, 5);
        var qa = M(MeasureType.Qa, 100);
        var measures = new IMeasure[] { M(MeasureType.Ua, 230), M(MeasureType.Pa, 100), qa, ia, M(MeasureType.Ib, 10), M(MeasureType.Ic, 8) };
        using var calc = new Diagrams.Phasor.Calculator(measures);
        Assert.Equal(230, calc.Ua);
        // With Pa = Qa = 100, the angle is atan(100/100) = 45 degrees.
        Assert.Equal(45, calc.IaAngle, 6);
        // Each factor is that current over the largest current: 5/10, 10/10 and 8/10.
        Assert.Equal((0.5, 1.0, 0.8), (calc.IaFactor, calc.IbFactor, calc.IcFactor));

        IMeasure changed = null;
        calc.Calculated += (_, e) => changed = e.ChangedMeasure;
        ia.Value = 20;
        Assert.Same(ia, changed);
        // Ia at 20 becomes the largest current, giving 20/20, 10/20 and 8/20. Calculated reports
        // Ia as the changed measure.
        Assert.Equal((1.0, 0.5, 0.4), (calc.IaFactor, calc.IbFactor, calc.IcFactor));
        qa.Value = -100;
        Assert.Equal(-45, calc.IaAngle, 6);

        // After Dispose, changes no longer recalculate, so IaFactor stays 1.0. The later disposal
        // by using must not throw.
        calc.Dispose();
        ia.Value = 1;
        Assert.Equal(1.0, calc.IaFactor);
    }

    [Fact]
    public void PhasorCalculator_ZeroCurrentsAndZeroPowerHaveDefinedValues()
    {
        // Null entries are skipped. With no currents every factor is 1. With no P, a positive Q
        // gives 90 degrees and a Q of 0 gives -90.
        using var calc = new Diagrams.Phasor.Calculator(new IMeasure[] { null, M(MeasureType.Qb, 5), M(MeasureType.Qc, 0) });
        Assert.Equal((1.0, 1.0, 1.0), (calc.IaFactor, calc.IbFactor, calc.IcFactor));
        Assert.Equal(90, calc.IbAngle);
        Assert.Equal(-90, calc.IcAngle);
    }

    [Fact]
    public void SPowerCalculator_GivesSAndItsAngle()
    {
        var q = M(MeasureType.Q, 4);
        using var calc = new Diagrams.SPower.Calculator(new IMeasure[] { M(MeasureType.P, 3), q });
        // S = √(3² + 4²) = 5. The angle, -atan(4/3), has the opposite sign to Q.
        Assert.Equal(5, calc.S, 9);
        Assert.Equal(-53.130102, calc.SAngle, 5);
        var raised = 0;
        calc.Calculated += (_, _) => raised++;
        q.Value = -4;
        // One change raises Calculated once, and negating Q flips the angle to +53.13 degrees.
        Assert.Equal(1, raised);
        Assert.Equal(53.130102, calc.SAngle, 5);
    }

    [Fact]
    public void SPowerCalculator_IsZeroWithoutBothPowersOrWithNoPower()
    {
        using var half = new Diagrams.SPower.Calculator(new IMeasure[] { M(MeasureType.P, 3) });
        // With only P present the calculator is not Ready, and S and its angle are 0. With both
        // powers at zero the angle is also 0, not undefined.
        Assert.False(half.Ready);
        Assert.Equal((0.0, 0.0), (half.S, half.SAngle));
        using var none = new Diagrams.SPower.Calculator(new IMeasure[] { M(MeasureType.P, 0), M(MeasureType.Q, 0) });
        Assert.Equal((0.0, 0.0), (none.S, none.SAngle));
    }
}
