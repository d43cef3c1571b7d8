/*
 * Code-behind that builds the control from XAML and, once the control has loaded, asks WPF to move
 * keyboard focus onto it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Iec;

public partial class IecRepositoryView : UserControl
{
    public IecRepositoryView()
    {
        InitializeComponent();
    }

    private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        Focus();
    }
}
