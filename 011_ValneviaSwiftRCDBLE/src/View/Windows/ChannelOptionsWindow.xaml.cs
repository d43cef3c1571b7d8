/*
 * Code-behind for the channel options dialog; it only loads the XAML, and its data context is set
 * by the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.RCD.BLE.View.Windows
{
    /// <summary>
    /// Interaction logic for ChannelOptionsWindow.xaml
    /// </summary>
    public partial class ChannelOptionsWindow : Window
    {
        public ChannelOptionsWindow()
        {
            InitializeComponent();
        }
    }
}
