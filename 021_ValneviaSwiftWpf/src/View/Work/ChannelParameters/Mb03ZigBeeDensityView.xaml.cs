/*
 * Draws noise level per frequency channel as a bar chart, redrawn whenever the Values dependency
 * property changes. Null Values show the "not read" warning. An empty list shows the "no data"
 * warning. Otherwise the plot becomes visible and is rebuilt with fixed axes and ticks for
 * channels 11 to 26.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valnevia.Swift.ViewModel;
using Strings = Valnevia.Swift.Strings.Properties.Resources;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters
{
    public partial class Mb03ZigBeeDensityView
    {
        private const double MinNoiseLevel = -100d;

        /// <summary>
        /// Range(11, 16) yields channels 11 through 26 inclusive. The labels are the same numbers
        /// as text.
        /// </summary>
        private static readonly double[] XAxisPoints = Enumerable.Range(11, 16).Select(x => (double)x).ToArray();
        private static readonly string[] XAxisLabels = XAxisPoints.Select(x => x.ToString()).ToArray();

        public Mb03ZigBeeDensityView()
        {
            InitializeComponent();
            // Detaches the library's default right-click handler from the plot.
            plot.RightClicked -= plot.DefaultRightClickEvent;
            // Starts in the "not read" state until Values is first set.
            ShowDataNotReaded(this, plot);
        }

        public IReadOnlyList<SwiftPoint> Values
        {
            get => (IReadOnlyList<SwiftPoint>)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdatePlot((Mb03ZigBeeDensityView)d);
        }

        private static void UpdatePlot(Mb03ZigBeeDensityView instance)
        {
            ScottPlot.WpfPlot wpfPlot = instance.plot;
            IReadOnlyList<SwiftPoint> values = instance.Values;
            if (values == null)
            {
                ShowDataNotReaded(instance, wpfPlot);
                return;
            }

            // An empty list still goes through the rebuild below and produces zero bars, but the
            // plot stays hidden.
            if (values.Count == 0)
            {
                wpfPlot.Visibility = Visibility.Hidden;
                instance.warningDataNotRead.Visibility = Visibility.Hidden;
                instance.warningNoData.Visibility = Visibility.Visible;
            }
            else
            {
                wpfPlot.Visibility = Visibility.Visible;
                instance.warningDataNotRead.Visibility = Visibility.Hidden;
                instance.warningNoData.Visibility = Visibility.Hidden;
            }

            // The plot is cleared and reconfigured on every change. Turning off pan and zoom and
            // locking both axes keeps the view fixed at the manual ticks.
            wpfPlot.Plot.Clear();
            wpfPlot.Configuration.AltLeftClickDragZoom = false;
            wpfPlot.Configuration.DoubleClickBenchmark = false;
            wpfPlot.Configuration.LeftClickDragPan = false;
            wpfPlot.Configuration.LockHorizontalAxis = true;
            wpfPlot.Configuration.LockVerticalAxis = true;

            // Bars are drawn upward from the -100 floor. For example, Y = -70 gives a height of 30
            // with an offset of -100, so the bar spans -100 to -70.
            double[] heights = values.Select(p => p.Y - MinNoiseLevel).ToArray();
            double[] positions = values.Select(p => p.X).ToArray();
            var bar = wpfPlot.Plot.AddBar(heights, positions);
            bar.ValueOffsets = values.Select(_ => MinNoiseLevel).ToArray();

            wpfPlot.Plot.YAxis.Label(Strings.NoiseLevel + ", " + Strings.dBm);
            wpfPlot.Plot.XAxis.Label(Strings.FrequencyChannel);
            // Only two labeled ticks are placed on the noise axis: -100 and -20.
            wpfPlot.Plot.YAxis.AutomaticTickPositions(new[] { MinNoiseLevel, -20d }, new[] { "-100", "-20" });
            wpfPlot.Plot.XAxis.ManualTickPositions(XAxisPoints, XAxisLabels);
            wpfPlot.Refresh();
        }

        private static void ShowDataNotReaded(Mb03ZigBeeDensityView instance, ScottPlot.WpfPlot wpfPlot)
        {
            wpfPlot.Visibility = Visibility.Hidden;
            instance.warningDataNotRead.Visibility = Visibility.Visible;
            instance.warningNoData.Visibility = Visibility.Hidden;
        }
    }
}
