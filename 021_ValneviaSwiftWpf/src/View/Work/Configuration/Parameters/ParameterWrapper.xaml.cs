/*
 * A WPF content control that wraps a parameter's check box. It tints the check box text according
 * to whether the parameter is developer-only, and collapses the wrapper when the parameter is
 * developer-only but developer mode is off. SetDeveloperMode applies both effects from two places,
 * check box initialization and changes to UseInDeveloperModeOnly, so either may happen first.
 */
using Valnevia.Swift.Model;
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.Configuration.Parameters;

public partial class ParameterWrapper : ContentControl
{
    /// <summary>
    /// Null until CheckBox_Initialized runs; before that, SetDeveloperMode skips the tint but still
    /// applies the visibility rule.
    /// </summary>
    private CheckBox? CheckBoxOfParameter;
    private static readonly Converters.BoolAsDeveloperModeToColorConverter Converter = new();

    public ParameterWrapper()
    {
        InitializeComponent();
    }

    public string ParameterName
    {
        get => (string)GetValue(ParameterNameProperty);
        set => SetValue(ParameterNameProperty, value);
    }
    public static readonly DependencyProperty ParameterNameProperty = DependencyProperty.Register(nameof(ParameterName), typeof(string), typeof(ParameterWrapper));

    public bool UseInDeveloperModeOnly
    {
        get => (bool)GetValue(UseInDeveloperModeOnlyProperty);
        set => SetValue(UseInDeveloperModeOnlyProperty, value);
    }
    /// <summary>
    /// The change callback reapplies tint and visibility whenever the flag is set after
    /// construction.
    /// </summary>
    public static readonly DependencyProperty UseInDeveloperModeOnlyProperty = DependencyProperty.Register(nameof(UseInDeveloperModeOnly), typeof(bool), typeof(ParameterWrapper), new PropertyMetadata(UseInDeveloperModeChanged));

    private void CheckBox_Initialized(object sender, System.EventArgs e)
    {
        CheckBoxOfParameter = (CheckBox)sender;

        SetDeveloperMode(this);
    }

    private static void UseInDeveloperModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        SetDeveloperMode((ParameterWrapper)d);
    }

    private static void SetDeveloperMode(ParameterWrapper wrapper)
    {
        if (wrapper.CheckBoxOfParameter is not null)
        {
            // The shared static converter maps the flag to a brush, and the result is cast, so it
            // must return a Brush.
            wrapper.CheckBoxOfParameter.Foreground = (System.Windows.Media.Brush)Converter.Convert(wrapper.UseInDeveloperModeOnly, typeof(System.Windows.Media.Brush), null, System.Globalization.CultureInfo.InvariantCulture);
        }

        // Collapses only when both conditions hold; otherwise Visibility is left unchanged.
        if (wrapper.UseInDeveloperModeOnly && !DeveloperMode.Instance.Enabled)
        {
            wrapper.Visibility = Visibility.Collapsed;
        }
    }
}
