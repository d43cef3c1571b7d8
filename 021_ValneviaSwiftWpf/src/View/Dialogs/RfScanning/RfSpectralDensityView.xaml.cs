/*
 * Draws noise level per frequency channel as a bar chart, rebuilt whenever the Values dependency
 * property changes. The constructor and the change callback both find the WpfPlot inside the
 * indicator's Grid content. Each update clears the plot, turns off drag and zoom, locks the axes
 * and sets fixed labels, ticks and limits, then adds bars only when points exist.
 */
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.Wpf.Extensions;
using ScottPlot;
using ScottPlot.Plottable;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.RfScanning;

public partial class RfSpectralDensityView
{
    public static readonly DependencyProperty ValuesProperty =
        DependencyProperty.Register(
            nameof(Values), typeof(IReadOnlyList<SwiftPoint>), typeof(RfSpectralDensityView),
            new PropertyMetadata(PropertyChangedCallback));

    public RfSpectralDensityView()
    {
        InitializeComponent();

        var wpfPlot = GetWpfPlot(this);
        // Detaches the plot's default right-click handler.
        wpfPlot.RightClicked -= wpfPlot.DefaultRightClickEvent;
    }

    public IReadOnlyList<SwiftPoint> Values
    {
        get => (IReadOnlyList<SwiftPoint>)GetValue(ValuesProperty);
        set => SetValue(ValuesProperty, value);
    }

    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var instance = (RfSpectralDensityView)d;

        UpdatePlot(GetWpfPlot(instance), instance.Values);
    }

    /// <summary>
    /// Requires the indicator's Content to be a Grid holding a WpfPlot, since First throws when
    /// none is found.
    /// </summary>
    private static WpfPlot GetWpfPlot(RfSpectralDensityView instance) =>
        instance.indicator.Content.To<Grid>().Children.OfType<WpfPlot>().First();

    private static void UpdatePlot(WpfPlot wpfPlot, IReadOnlyList<SwiftPoint> values)
    {
        wpfPlot.Plot.Clear();

        wpfPlot.Configuration.AltLeftClickDragZoom = false;
        wpfPlot.Configuration.DoubleClickBenchmark = false;
        wpfPlot.Configuration.LeftClickDragPan = false;
        wpfPlot.Configuration.LockHorizontalAxis = true;
        wpfPlot.Configuration.LockVerticalAxis = true;

        wpfPlot.Plot.YAxis.Label($"{Strings.Properties.Resources.NoiseLevel}, {Strings.Properties.Resources.dBm}");
        wpfPlot.Plot.XAxis.Label($"{Strings.Properties.Resources.FrequencyChannel}");

        wpfPlot.Plot.XAxis.ManualTickPositions([1, 2, 3, 4, 5], ["1", "2", "3", "4", "5"]);
        wpfPlot.Plot.YAxis.AutomaticTickPositions([-120, 40], ["-120", "40"]);

        // Limits of 0.2 to 5.8 leave a margin around channels 1 to 5.
        wpfPlot.Plot.SetAxisLimits(0.2, 5.8, -120, 40);

        // Null or empty values return before Refresh, leaving a cleared plot.
        if (values is not { Count: > 0 })
            return;

        // Heights are shifted up by 120 and offset back down by 120, so each bar starts at -120; Y
        // = -80 gives height 40, spanning -120 to -80.
        var barY = values.Select(p => p.Y - (-120d)).ToArray();
        var barX = values.Select(p => p.X).ToArray();

        var bar = wpfPlot.Plot.AddBar(barY, barX);
        bar.ValueOffsets = values.Select(_ => -120d).ToArray();

        // Width is the X spacing of the first two points, so X values 1 and 2 give width 1.
        if (values.Count > 2)
        {
            bar.BarWidth = values[1].X - values[0].X;
        }

        wpfPlot.Refresh();
    }
}
