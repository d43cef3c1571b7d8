/*
 * A user control that wraps a WatermarkTextBox and exposes a bindable WatermarkText property.
 * SetFocusToMe finds the inner box, caches it and focuses it.
 */
using Valnevia.Swift.RCD.BLE.View.Helpers;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace Valnevia.Swift.RCD.BLE.View;

public partial class ParameterStringView : UserControl
{
    private WatermarkTextBox _textBox;

    public ParameterStringView()
    {
        InitializeComponent();
        // Replaces the empty-string metadata default with the "not read" text, unless a binding or
        // setter overrides it later.
        WatermarkText = "Параметр не считан";
    }

    public static readonly DependencyProperty WatermarkTextProperty =
    DependencyProperty.Register("WatermarkText", typeof(string), typeof(ParameterStringView),
        new UIPropertyMetadata(string.Empty));
    public string WatermarkText
    {
        get => (string)GetValue(WatermarkTextProperty);
        set => SetValue(WatermarkTextProperty, value);
    }

    public void SetFocusToMe()
    {
        // A failed lookup leaves the cache null, so the search runs again on the next call.
        var textBox = _textBox ?? (_textBox = this.GetChildOfType<WatermarkTextBox>());
        textBox?.Focus();
    }
}
