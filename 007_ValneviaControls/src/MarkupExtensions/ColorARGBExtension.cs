/*
 * Markup extension that turns four byte components, given either as constructor arguments or as
 * named properties, into a Color value.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;

namespace Valnevia.Controls.MarkupExtensions;

public class ColorARGBExtension : MarkupExtension {
    public ColorARGBExtension() { }

    public ColorARGBExtension(byte a, byte r, byte g, byte b) {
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
    /// Any component left unset stays 0.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider) => Color.FromArgb(A, R, G, B);
}
