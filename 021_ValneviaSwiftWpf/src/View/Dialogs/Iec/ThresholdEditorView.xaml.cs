/*
 * Code-behind that loads the control's XAML and exposes IsReadOnly as a bindable dependency
 * property, which defaults to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Iec;

public partial class ThresholdEditorView : UserControl
{
    public ThresholdEditorView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The wrapper only forwards to GetValue/SetValue, and bindings bypass it, so logic added here
    /// would not run.
    /// </summary>
    public bool IsReadOnly
    {
        get { return (bool)GetValue(IsReadOnlyProperty); }
        set { SetValue(IsReadOnlyProperty, value); }
    }

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ThresholdEditorView));
}
