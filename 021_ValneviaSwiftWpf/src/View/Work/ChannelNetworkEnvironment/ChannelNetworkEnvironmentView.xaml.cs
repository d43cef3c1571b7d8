/*
 * Code-behind for a WPF user control whose content is defined in its paired XAML.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Work.ChannelNetworkEnvironment;

public partial class ChannelNetworkEnvironmentView : UserControl
{
    public ChannelNetworkEnvironmentView()
    {
        InitializeComponent();
    }
}
