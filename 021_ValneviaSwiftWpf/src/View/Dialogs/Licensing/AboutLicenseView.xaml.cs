using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Licensing;

/// <summary>
/// Interaction logic for AboutLicenseView.xaml
/// </summary>
public partial class AboutLicenseView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view keeps no state of its own.
    /// </summary>
    public AboutLicenseView()
    {
        InitializeComponent();
    }
}
