#pragma warning disable CS1591

namespace Valnevia.Swift.Wpf.View.Work.ChannelNetworks {
    
    
    /// <summary>
    /// Mb03ZigBeeNetworksView
    /// </summary>
    public partial class Mb03ZigBeeNetworksView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        #pragma warning disable 169
        private bool _contentLoaded;
        #pragma warning restore 169
    }
}

#pragma warning restore CS1591
