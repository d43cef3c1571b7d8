/*
 * Code-behind for an XAML user control with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.RCD.BLE.View;

public partial class ParameterPinCode : UserControl
{
    public ParameterPinCode()
    {
        InitializeComponent();
    }
}
