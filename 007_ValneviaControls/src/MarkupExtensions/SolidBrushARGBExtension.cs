/*
 * Markup extension that builds a SolidColorBrush from four byte components, given either
 * positionally or as named properties.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;

namespace Valnevia.Controls.MarkupExtensions;

public class SolidBrushARGBExtension : MarkupExtension {
    public SolidBrushARGBExtension() { }

    public SolidBrushARGBExtension(byte a, byte r, byte g, byte b) {
        A = a;
        R = r;
        G = g;
        B = b;
    }

    public byte A { get; set; }
    public byte R { get; set; }
    public byte G { get; set; }
    public byte B { get; set; }

    /// <summary>
    /// Each call creates a new brush, so every use in markup gets its own instance.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider) => new SolidColorBrush(Color.FromArgb(A, R, G, B));
}
