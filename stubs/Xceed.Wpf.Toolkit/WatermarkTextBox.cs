// Replaces WatermarkTextBox of the Xceed Extended WPF Toolkit, which no registry serves here: a
// TextBox that shows the Watermark content, greyed, over its empty text area.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit;

public class WatermarkTextBox : TextBox
{
    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, _) => ((WatermarkTextBox)d)._adorner?.InvalidateVisual()));

    private WatermarkAdorner _adorner;

    public WatermarkTextBox()
    {
        Loaded += (_, _) =>
        {
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null || _adorner != null) return;
            _adorner = new WatermarkAdorner(this);
            layer.Add(_adorner);
        };
    }

    public object Watermark
    {
        get => GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        _adorner?.InvalidateVisual();
    }

    private sealed class WatermarkAdorner : Adorner
    {
        private readonly WatermarkTextBox _box;

        public WatermarkAdorner(WatermarkTextBox box) : base(box)
        {
            _box = box;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!string.IsNullOrEmpty(_box.Text) || _box.Watermark == null) return;
            // A watermark that is not a string is drawn here as its ToString text, unlike the
            // toolkit, which presents it as content.
            var text = new FormattedText(_box.Watermark.ToString(), CultureInfo.CurrentUICulture, _box.FlowDirection,
                new Typeface(_box.FontFamily, _box.FontStyle, _box.FontWeight, _box.FontStretch), _box.FontSize, Brushes.Gray,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(text, new Point(_box.Padding.Left + _box.BorderThickness.Left + 2, _box.Padding.Top + _box.BorderThickness.Top + 1));
        }
    }
}
