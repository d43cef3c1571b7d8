/*
 * Code-behind for an address display control: when the serial number text box captures the mouse,
 * its whole text is selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace VELRENIA.RCD.View;

/// <summary>
/// Interaction logic for DisplayAddressView.xaml
/// </summary>
public partial class DisplayAddressView : UserControl
{
    public DisplayAddressView()
    {
        InitializeComponent();
    }

    private void Dp01SerialNumber_GotFocus(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// The cast assumes the sender is a TextBox; any other sender would throw InvalidCastException.
    /// </summary>
    private void Dp01SerialNumber_GotMouseCapture(object sender, MouseEventArgs e)
    {
        ((TextBox)(sender)).SelectAll();
    }
}
