/*
 * Code-behind whose constructor only builds the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.Iec;

public partial class MeterPollListEditor : UserControl
{
    public MeterPollListEditor()
    {
        InitializeComponent();
    }
}
