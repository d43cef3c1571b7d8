/*
 * Code-behind for a WPF user control whose visual tree comes from its XAML.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.ChannelNetworks;

public partial class ChannelNetworksTabView : UserControl
{
    public ChannelNetworksTabView()
    {
        InitializeComponent();
    }
}
