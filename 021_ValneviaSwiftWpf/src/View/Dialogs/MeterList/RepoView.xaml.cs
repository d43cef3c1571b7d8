/*
 * Code-behind whose constructor just builds the control from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.MeterList;

public partial class RepoView : UserControl
{
    public RepoView()
    {
        InitializeComponent();
    }
}
